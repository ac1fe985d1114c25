/*
 * Drives a talking character: starting a dialogue spawns zoom-layer copies of the character models
 * and hides the scene model, and stopping it destroys them and restores the scene model. Responses
 * flow through script events: RefreshResponses clears the DialogueManager list and fires
 * OnRefreshResponses, AddResponse offers entries during that pass, and a chosen entry returns
 * through DialogueResponse, which queries OnResponse and marks the id used. UsedResponses persists
 * under a CharacterData node and filters later offers. IsIdle reuses the same refresh event behind
 * an idleCheck flag so AddResponse only records that something would be offered.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All NPCs derive from this base
/// </summary>
public class NPC : ScreenObject {
	public GameObject CharacterModel;
	public GameObject CharacterModelOther;
	public GameObject SceneModel;
	[HideInInspector]
	public List<string> UsedResponses = new List<string>();
	public GameObject IdleModel;
	public GameObject ActiveModel;
	public AnimatedCharacter CharactedAnimation;
	public AnimatedCharacter CharacterAnimationOther;
	
	protected GameObject _model;
	protected GameObject _modelOther;
	
	/// <summary>
	/// Each model is instantiated at most once, since the null checks skip it while a copy exists;
	/// copies go to ZoomLayer and their AnimatedCharacter is cached for speech. The secondary copy
	/// starts inactive and only SayOther swaps it in.
	/// </summary>
	protected void ShowModel () {
		if (_model==null && CharacterModel!=null) {
			_model = GameObject.Instantiate(CharacterModel) as GameObject;
			Vector3 scale = _model.transform.localScale;
			scale.z = 0.01f;
			int layer = LayerMask.NameToLayer("ZoomLayer");
			Utils.SetLayerRecursively(_model, layer, 0);
			
			CharactedAnimation = _model.GetComponent<AnimatedCharacter>();
		}
		
		if (_modelOther==null && CharacterModelOther!=null) {
			_modelOther = GameObject.Instantiate(CharacterModelOther) as GameObject;
			Vector3 scale = _modelOther.transform.localScale;
			scale.z = 0.01f;
			int layer = LayerMask.NameToLayer("ZoomLayer");
			Utils.SetLayerRecursively(_modelOther, layer, 0);
			
			CharacterAnimationOther = _modelOther.GetComponent<AnimatedCharacter>();
			_modelOther.SetActive(false);
		}
	
		SceneCamera.ZoomCameraEnabled = true;

		if (SceneModel!=null) {
			SceneModel.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Nulling the fields after Destroy lets the next ShowModel instantiate fresh copies. The zoom
	/// camera stays on while GameMaster still has a current zoom.
	/// </summary>
	protected void HideModel() {
		if (_model!=null) {
			Destroy(_model);
			_model = null;
		}
		if (_modelOther!=null) {
			Destroy(_modelOther);
			_modelOther = null;
		}
		
		if (SceneModel!=null) {
			SceneModel.SetActive(true);
			UpdateSceneModel();
		}
	
		if (GameMaster.CurrentZoom==null)
			SceneCamera.ZoomCameraEnabled = false;
	}

	/// <summary>
	/// Shows ActiveModel when IsIdle returns true and IdleModel otherwise, and does nothing unless
	/// both are assigned. IsIdle fires script events, so every call runs the NPC's script.
	/// </summary>
	public void UpdateSceneModel() {
		if (IdleModel!=null && ActiveModel!=null) {
			bool idle = IsIdle();
			if (IdleModel.activeInHierarchy != !idle)
				IdleModel.SetActive (!idle);
			if (ActiveModel.activeInHierarchy != idle)
				ActiveModel.SetActive (idle);
		}
	}
	
	public override void OnCustomScreenReset ()
	{
		base.OnCustomScreenReset ();
		checkModel = true; // Force UpdateSceneModel once again
	}
	
	/// <summary>
	/// Clearing first keeps a reload from appending duplicates, and a missing UsedResponses node
	/// leaves the list empty. The scene model refresh waits for the next Update through checkModel.
	/// </summary>
	public override void OnCustomLoad (XMLNode objectNode)
	{
		base.OnCustomLoad (objectNode);
		
		UsedResponses.Clear();

		objectNode = objectNode.FindOrCreateNode("CharacterData");
		XMLNode responses = objectNode.FindNode("UsedResponses", false);
		if (responses!=null) {
			foreach (XMLNode resp in responses.Nodes) {
				UsedResponses.Add(resp.Content);
			}
		}
		

		checkModel = true; // Force UpdateSceneModel once again
	}
	
	public override void OnCustomSave (XMLNode objectNode)
	{
		base.OnCustomSave (objectNode);
		
		// The old node is deleted before a fresh one is added so repeated saves don't stack
		// copies.
		objectNode.DeleteNode("CharacterData", true);
		objectNode = objectNode.AddNode("CharacterData");

		XMLNode responses = objectNode.AddNode("UsedResponses");
		foreach (string resp in UsedResponses) {
			responses.AddString("UsedResponse", resp);
		}
	}
	
	
	/// <summary>
	/// If the dialogue is still active after OnDialogueStart and produced neither a response nor
	/// Blackbar text, OnNoResponse fires and the dialogue closes; dontHide keeps it open
	/// regardless.
	/// </summary>
	public void Dialogue (bool dontHide = false) {
		StartDialogue();
		CustomScript.FireEvent("OnDialogueStart");
		if (DialogActive && !dontHide && DialogueManager.ResponseCount == 0 && string.IsNullOrEmpty (Blackbar.Text)) {		
			CustomScript.FireEvent("OnNoResponse");
			
			StopDialogue (false);
		}
	}
	
	public void RefreshResponses (string lastUsed = null) {
		DialogueManager.ClearResponses();
		CustomScript.FireEvent("OnRefreshResponses", lastUsed);
	}
	
	#region IDLE

	protected bool idleCheck = false;
	protected bool idleResult = true;
	
	/// <summary>
	/// Returns true when an OnIdleCheck handler answers the string "true" or when AddResponse
	/// offers any unused id during the refresh pass; otherwise false. idleCheck must be cleared
	/// afterwards, or real refreshes would stop adding responses.
	/// </summary>
	protected bool IsIdle() {
		idleCheck = true;
		idleResult = false;
		// fire the event to check for responses: they cn return true or false directly or fire AddResponse to force Idle=false
		if (CustomScript.HasEvent("OnIdleCheck", false, false)) {
			CustomScript.FireQuery("OnIdleCheck", null, (script, val) => {
				string sval = val as string;
				if (sval == "true") {
					idleResult = true;
				}
			});
		}
		// this will provide AddResponse calls, which will change the result to false if some responses would show up
		CustomScript.FireEvent("OnRefreshResponses", "idlecheck"); // Should be only "refresh" here, but its too used already
		
		idleCheck = false;
		return idleResult;
	}
	
	#endregion
	
	#region DIALOGUE
	
	/// <summary>
	/// The used-id check comes first, so used ids also don't count toward IsIdle. DLGResponse
	/// routes the player's choice back to DialogueResponse.
	/// </summary>
	public void AddResponse (string id, string text) {
		if (UsedResponses.Contains(id))
			return;
		
		if (idleCheck) {
			idleResult = true;
			return;
		}
		
		DialogueManager.AddResponse(text, id, DLGResponse);
	}
	
	/// <summary>
	/// Returns true only when every id is used; an empty array returns true.
	/// </summary>
	public bool ResponsesUsed (string[] responses) {
		foreach (string resp in responses) {
			if (!ResponseUsed(resp))
				return false;
		}
		return true;
	}
	
	public bool ResponseUsed (string response) {
		return UsedResponses.Contains(response);
	}
	
	protected bool DialogActive;
	
	protected void StartDialogue () {
		DialogActive = true;
		DialogueManager.StartDialogue(this);
		ShowModel();
	}

	public void StopIfNoResponse () {
		if (DialogueManager.ResponseCount == 0) {
			CustomScript.FireEvent("OnNoResponse");
			
			StopDialogue (false);
		}
	}

	protected bool stoppingDialogue;
	/// <summary>
	/// stoppingDialogue keeps a StopDialogue call made from a quit handler from firing
	/// OnDialogueQuit again. Without force, the dialogue stays open while the DialogueManager is
	/// still talking.
	/// </summary>
	public void StopDialogue (bool force=false) {
		if (CustomScript!=null && CustomScript.HasEvent("OnDialogueQuit", false, false) && !stoppingDialogue) {
			stoppingDialogue = true;
			CustomScript.FireEvent("OnDialogueQuit");
		}
		
		if (!DialogueManager.IsTalking || force) {
			DialogActive = false;
			DialogueManager.EndDialogue();
			HideModel();
		}
		stoppingDialogue = false;
	}
	
	public void OnDialogueStopped () {
		UpdateSceneModel();
	}
	
	private DialogueManager.DialogueResponse DLGResponse;
	private string shownResponse;
	
	/// <summary>
	/// shownResponse is kept in a field so DialogueCallback can read the chosen id. Marking it used
	/// again after the query is harmless because AddUsedResponse skips duplicates.
	/// </summary>
	private void DialogueResponse (string messageID) {
		if (messageID == "quit") {
			StopDialogue (false);
		}
		else {
			if (CustomScript!=null && CustomScript.HasEvent("OnResponse", false, false)) {
				shownResponse = messageID;
				CustomScript.FireQuery("OnResponse", messageID, DialogueCallback);
				AddUsedResponse (shownResponse);
				RefreshResponses(shownResponse);
			}
			else
				Debug.LogError("Character script "+name+" doesn't have defined the custom script or the onResponse is missing!");
		}
	}
	
	private GameCommands.CodeClass.QueryResponse DialogueCallback;
	
	#endregion
	
	#region SCREENOBJECTS EVENTS
		
	/// <summary>
	/// With an item held, a click fires OnClick outside dialogue and uses the item during dialogue;
	/// without one, OnClickDialogue fires during dialogue and OnClick otherwise.
	/// </summary>
	public override void OnMouseClick (Sprite sprite, float x, float y)
	{
		if (GameMaster.HeldItemID != null) {
			if (!DialogActive) {
				Debug.Log ("Starting dialogue");
				CustomScript.FireEvent("OnClick");
			} else {
				OnItemUse (GameMaster.HeldItemID);
			}
		} else if (DialogActive) {
				CustomScript.FireEvent("OnClickDialogue");
		} else {
			CustomScript.FireEvent("OnClick");
		}
		
	}
	
	#endregion
	
	#region INTERNAL	
	
	protected override void Start ()
	{
		base.Start ();
		
		// A reply of "0" means no handler matched, so the response is logged and left unmarked;
		// any other reply marks it used. Responses are refreshed either way.
		DLGResponse = new DialogueManager.DialogueResponse(DialogueResponse);
		DialogueCallback = (GameCommands.CodeClass script, object val) => {
			string sval = val as string;
			if (sval == "0") {
				Debug.LogError ("NPC Script doesn't contain handler for a response "+shownResponse);
			}
			else {
				AddUsedResponse (shownResponse);
			}
			RefreshResponses(shownResponse);
		};
	}
	

	private bool checkModel;
	
	protected override void Update ()
	{
		base.Update ();
		
		// Set by load and screen reset; the refresh runs once and the flag is cleared.
		if (checkModel) {
			UpdateSceneModel ();
			checkModel = false;
		}
	}
	
	/// <summary>
	/// The refresh afterwards drops the used id from the offered list.
	/// </summary>
	public void AddUsedResponse (string response) {
		if (!UsedResponses.Contains(response))
			UsedResponses.Add(response);
		
		RefreshResponses();
	}

	/// <summary>
	/// Starts a dialogue with this NPC first if the DialogueManager is talking to another. The
	/// secondary model replaces the main one and speaks only when the voice-over source has a clip.
	/// </summary>
	public void SayOther (string message, string voiceID) {
		if (DialogueManager.CurrentNPC!=this) {
			Debug.Log("not current npc for say! "+message);
			Dialogue ();
		}
		DialogueManager.Say (message, voiceID);
		if (_model != null && _modelOther!=null) {
			_modelOther.SetActive(true);
			_model.SetActive(false);
		}
		if (CharacterAnimationOther!=null && SoundManager.VoiceOverSource!=null && SoundManager.VoiceOverSource.clip!=null) {
			CharacterAnimationOther.PlaySpeech(SoundManager.VoiceOverSource, voiceID);
		}
	}
	
	/// <summary>
	/// Same as SayOther, but hides the secondary copy and animates the main model.
	/// </summary>
	public void Say (string message, string voiceID) {
		if (DialogueManager.CurrentNPC!=this) {
			Debug.Log("not current npc for say! "+message);
			Dialogue ();
		}
		DialogueManager.Say (message, voiceID);
		if (_model != null && _modelOther!=null) {
			_modelOther.SetActive(false);
			_model.SetActive(true);
		}
		if (CharactedAnimation!=null && SoundManager.VoiceOverSource!=null && SoundManager.VoiceOverSource.clip!=null) {
			CharactedAnimation.PlaySpeech(SoundManager.VoiceOverSource, voiceID);
		}
	}
	
	/// <summary>
	/// Player lines leave the shown model and animation untouched.
	/// </summary>
	public void PCSay (string message, string voiceID) {
		if (DialogueManager.CurrentNPC!=this) {
			Debug.Log("not current!");
			Dialogue ();
		}
		DialogueManager.PCSay(message, voiceID);
	}
	#endregion
}
