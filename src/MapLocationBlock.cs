/*
 * Groups the map locations found among its children and reports whether the block can be shown. A
 * block is available only when GameMaster does not lock it by name and at least one of its
 * locations is Ready.
 */
using UnityEngine;

public class MapLocationBlock : ScreenObject {
	public string MapBlockNameID;
	private MapLocation[] MyLocations;

	public MapLocation GetLocation(string location) {
		foreach (MapLocation loc in MyLocations) {
			if (loc.ContainsScene(location))
				return loc;
		}
		return null;
	}

	public bool ContainsLocation(string location) {
		return GetLocation(location) != null;
	}

	public bool _blocked = false;
	public bool _visited = false;

	public bool IsAvailable {
		get {
			if (_blocked)
				return false;
			return _visited;
		}
	}

    protected override void Awake() {
        base.Awake();
		// Inactive children are included, so disabled locations are still searched and counted.
		MyLocations = transform.GetComponentsInChildren<MapLocation>(true);
    }

	protected override void Start() {
		base.Start();
		_blocked = GameMaster.MapBlockLocked(name);
		_visited = false;
		// Uses the Ready flag that each MapLocation sets in its Awake, which runs before this
		// Start.
		foreach (MapLocation loc in MyLocations) {
			if (loc.Ready) {
				_visited = true;
				break;
			}
		}
	}
}
