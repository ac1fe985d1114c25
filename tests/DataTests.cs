using System;
using System.IO;
using Hints;
using Xunit;

/// <summary>
/// The data the save and hint jobs rest on: the save file's XML round trip, and the hint data's
/// conditions.
/// </summary>
public class DataTests
{
	[Fact]
	public void SaveWithNestedAndRepeatedNodesReadsBackTheSame()
	{
		XMLNode save = new XMLNode();
		save.Name = "ICARUSSAVEDGAME";
		save.AddString("CurrentScene", "001_Platform");
		XMLNode scene = save.AddNode("SCENES").AddNode("001_Platform");
		scene.AddNode("Locker.Closed").AddString("State", "Open");
		scene.AddNode("Bench Key").AddInt("Enabled", 0);
		XMLNode inventory = save.AddNode("Inventory");
		inventory.AddNode("Item").AddString("ID", "Key");
		XMLNode coins = inventory.AddNode("Item");
		coins.AddString("ID", "Coin");
		coins.AddInt("Count", 3);
		save.AddNode("Settings").AddNode("Subtitles");
		// A profile name is kept as typed: any text but an empty one.
		XMLNode profile = save.AddNode("Profile");
		profile.AddString("ID", "Ann & <Bob> ");
		profile.AddString("Name", " ");

		string path = Path.Combine(Path.GetTempPath(), "roundtrip_" + Guid.NewGuid().ToString("N") + ".xml");
		save.SaveToFile(path);
		XMLNode read = TinyXmlReader.ReadDocumentFromFile(path).FindNode("ICARUSSAVEDGAME", false);
		File.Delete(path);

		Assert.Equal(Dump(save), Dump(read));
	}

	/// <summary>
	/// The tree as text: a line a node, its depth, name and content.
	/// </summary>
	private static string Dump(XMLNode node)
	{
		return Dump(node, string.Empty);
	}

	private static string Dump(XMLNode node, string indent)
	{
		string text = indent + "[" + node.Name + "] '" + node.Content + "'\n";
		foreach (XMLNode child in node.Nodes)
		{
			text += Dump(child, indent + "  ");
		}
		return text;
	}

	[Fact]
	public void HintIsGivenOnlyOnceEveryConditionLineHolds()
	{
		GameHarness game = new GameHarness();
		game.Run("wait 1");
		// 002_Dock: "Hint TieBoat Rope" with the lines "Clue Ticket" and "not Trigger BoatReady".
		HintableAction tieBoat = HintManager.Instance.GetLocation("002_Dock").GetByID("TieBoat");

		GameMaster.PickItemQuiet("Rope");
		Assert.False(tieBoat.IsAvailable);

		GameMaster.AddClue("Ticket");
		Assert.True(tieBoat.IsAvailable);

		GameMaster.SetTrigger("BoatReady", true);
		Assert.False(tieBoat.IsAvailable);
	}
}
