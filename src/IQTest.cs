/*
 * Runs a symbol-sequence quiz. Each entry of Possibilities is parsed into an IQValue, and one at a
 * time is shown as a ring of IQIcons with IQSelection answer buttons. ButtonPress judges the click
 * and sends the icons flying in or away. One second later Update either wins at five correct
 * answers or shows another unsolved question. Correct and TotalCount hold progress; they are saved
 * as a list of indices and fade the EngineerAlpha sprite as they grow.
 */
using UnityEngine;
using System.Collections.Generic;

public class IQTest : PuzzleBase {

	public class IQValue {
		public string[] TextValues;
		public string[] Choices;
		public int correctChoice;
		public int unknown;
		/// <summary>
		/// Parses "values;choices", each part split on single spaces. The value starting with "?"
		/// is the unknown: it becomes "?" and its remainder must equal a choice. For "A B ?C D;E C
		/// F", TextValues is A B ? D, unknown is 2 and correctChoice is 1.
		/// </summary>
		public IQValue(string source) {
			string[] split = source.Split(';');
			TextValues = split[0].Split(' ');
			Choices = split[1].Split(' ');

			unknown = -1;

			string found = string.Empty;
			for(int i = 0; i < TextValues.Length; i++) {
				string c = TextValues[i];
				if(string.IsNullOrEmpty(c)) {
					Debug.LogError("Error while parsing " + source + " text value number " 
					               + i + " is empty");
				}
				if(c.StartsWith("?")) {
					unknown = i;
					found = c.Substring(1);
					TextValues[i] = "?";
				}
			}
			// Counts with a layout in IQIcon.SetCenter pass; any other count is logged but the
			// value is still kept.
			switch(TextValues.Length) {
			case 4:
				break;
			case 6:
				break;
			case 7:
				break;
			case 8:
				break;
			case 9:
				break;
			default:
				Debug.LogError("Wrong number of values " + TextValues.Length + " while parsing " + source);
				break;
			}

			if(unknown == -1) {
				Debug.LogError("No unknown in " + source);
				return;
			}


			correctChoice = -1;
			for(int i = 0; i < Choices.Length; i++) {
				string c = Choices[i];
				if(string.IsNullOrEmpty(c)) {
					Debug.LogError("Empty choice in " + source);
				}
				if(c == found) {
					correctChoice = i;
				}
			}
			if(correctChoice == -1) {
				Debug.LogError("Can't find correct choice in " + source);
			}
		}

		public override string ToString() {
			string ret = "IQ value ";
			for(int i = 0; i< TextValues.Length; i++) {
				ret += " " + TextValues[i];
			}
			return ret;
		}
	}


	public Sprite MissingIcon;
	public Sprite[] GraphSymbols;

	public AudioClip WrongSound;
	public AudioClip CorrectSound;

	public IQIcon[] Icons;
	public string[] Possibilities;
	public IQSelection[] Selections;

	public bool[] Correct;
	public int TotalCount;

	public int lastIndex = -1;

	public SpriteColorizer EngineerAlpha;
	public CameraAni CameraEffect;

	private IQValue[] TestValues;

	Dictionary<string, PackedTexture> GraphSymbolsDictionary = new Dictionary<string, PackedTexture>();

	/// <summary>
	/// Returns null when no symbol has that name, which makes icons and choices fall back to
	/// showing text.
	/// </summary>
	public PackedTexture GetIconPrototype(string val)
	{
		PackedTexture ret;
		if(GraphSymbolsDictionary.TryGetValue(val,out ret)) {
			return ret;
		}
		return null;
	}

	public Transform CircleCenter;
	
	private bool WaitingForFly;
	private float WaitTimer;

	protected int currentIndex;
	public Sprite Blood;

	protected override void Update ()
	{
		base.Update ();
		// Runs for one second after an answer (WaitTimer 1) while the icons fly.
		if(WaitingForFly) {
			WaitTimer -= Time.deltaTime;
			if(WaitTimer < 0) {
				WaitingForFly = false;
				if(TotalCount >= 5) {
					Win ();
				} else {
					SetRandomValue();
					UpdateAlpha();

					Blood.GetFader().FadeOut(TimeToFade);
				}
			}
		}
	}

	public void ButtonPress(int index)
	{
		if(Finished) {
			return;
		}
		IQValue val = TestValues[currentIndex];
		lastIndex = currentIndex;

		// Puts the picked answer in the place of the "?" icon before the icons fly off.
		foreach(IQIcon icon in Icons) {
			if(icon.IsActive && icon.Text == "?") {
				icon.Text = Selections[index].Text;
				break;
			}
		}

		if(val.correctChoice == index) {
			SoundManager.PlaySound(CorrectSound);
			foreach(IQIcon icon in Icons) {
				if(icon.IsActive) {
					icon.FlyToCenter();
				}
			}
			WaitingForFly = true;
			WaitTimer = 1;

			Correct[currentIndex] = true;
			TotalCount ++;
		} else {
			SoundManager.PlaySound(WrongSound);
			foreach(IQIcon icon in Icons) {
				if(icon.IsActive) {
					icon.FlyAway();
				}
			}
			WaitingForFly = true;
			WaitTimer = 1;
			
			Blood.GetFader().SetFade(0,TimeToFade,0.5f);
			
			CameraEffect.PlayAnimation("camera",null);
		}
		// The choices stay off until SetTestValue enables those of the next question.
		foreach(IQSelection sel in Selections) {
			sel.IsEnabled = false;
		}

	}

	protected override void Initialize()
	{
		base.Initialize();

		TestValues = new IQValue[Possibilities.Length];
		for(int i=0;i<Possibilities.Length;i++) {
			TestValues[i] = new IQValue(Possibilities[i]);
		}

		for(int i=0;i<Selections.Length;i++) {
			Selections[i].Index = i;
		}

		Correct = new bool[Possibilities.Length];

		// "?" maps to MissingIcon so the unknown shows a symbol; the other keys are sprite names,
		// and a repeated name makes Dictionary.Add throw.
		GraphSymbolsDictionary.Add("?",MissingIcon.spriteTexture);
		foreach(Sprite pixy in GraphSymbols) {
			GraphSymbolsDictionary.Add(pixy.name,pixy.spriteTexture);
		}

		Blood.GetFader().HideOnZero = true;
	}

	public override void StartPuzzle()
	{
		SetStartState();
		base.StartPuzzle();
	}
	public override void ResetPuzzle()
	{
		SetStartState();
		base.ResetPuzzle();
	}
	protected override void OnSavePuzzle (XMLNode node)
	{
		node.DeleteNode("IQ",true);
		node = node.AddNode("IQ");
		// Saved as the indices of solved questions, e.g. "0;3;" when questions 0 and 3 were
		// answered right.
		string correct = string.Empty;
		for(int i=0;i<Correct.Length;i++) {
			if(Correct[i]) {
				correct += i.ToString() + ";";
			}
		}
		node.AddString("CorrectChoices",correct);
	}

	protected override void OnLoadPuzzle (XMLNode node)
	{
		SetStartState();
		node = node.FindNode("IQ");
		if(node != null){
			string val = node.FindValue("CorrectChoices");
			if(!string.IsNullOrEmpty(val)){
				// The trailing ";" yields an empty piece, which is skipped below.
				string[] split = val.Split(';');
				foreach(string ind in split) {
					if(!string.IsNullOrEmpty(ind)) {
						int i;
						if(int.TryParse(ind,out i)) {
							Correct[i] = true;
							TotalCount ++;
						}
					}
				}
			}
		}

		SetRandomValue();
		// The choices load their own saved state after this (off, if saved while the icons flew),
		// so the next Update asks again or wins with five right answers, as after an answer.
		WaitingForFly = true;
		base.StartPuzzle();
		UpdateAlpha();
	}

	private void UpdateAlpha()
	{
		// Each correct answer removes 0.15 alpha: 3 correct gives 0.55 and 5 gives 0.25.
		float alpha = 1-TotalCount*0.15f;
		
		alpha = Mathf.Clamp01(alpha);
		EngineerAlpha.SpriteColor = new Color(1,1,1,alpha);
	}



	protected void SetTestValue(int index)
	{
		IQValue val = TestValues[index];
		currentIndex = index;

		//icons
		for(int i=0;i<Icons.Length;i++) {
			IQIcon icon = Icons[i];
			if(i<val.TextValues.Length) {
				icon.IsActive = true;
				// Icons beyond the question's value count are hidden, and each shown one goes on a
				// 300-unit ring around CircleCenter.
				icon.SetCenter(CircleCenter.position,i,val.TextValues.Length,300);
				icon.Text = val.TextValues[i];
			} else {
				icon.IsActive = false;
			}
		}

		//selections
		for(int i=0;i<Selections.Length;i++) {
			IQSelection sel = Selections[i];
			if(i<val.Choices.Length) {
				sel.IsEnabled = true;
				sel.Text = val.Choices[i];
			} else {
				sel.IsEnabled = false;
			}
		}

	}

	protected void SetRandomValue()
	{
		// Walks forward from a random start, wrapping to 0, past the question just answered and
		// any solved ones. For example, length 5 with start 3 solved and lastIndex 4 ends at 0.
		// The loop ends only if such an index exists.
		int index = UnityEngine.Random.Range(0,TestValues.Length);
		while(index == lastIndex || Correct[index]) {
			index ++;
			if(index >= TestValues.Length) {
				index = 0;
			}
		}
		SetTestValue(index);
	}

	public void SetStartState()
	{
		// Needs Initialize to have allocated Correct and parsed TestValues.
		Utils.SetLayerRecursively(gameObject,LayerMask.NameToLayer("HUD"),0);
		
		lastIndex = -1;
		for(int i=0;i<Correct.Length;i++) {
			Correct[i] = false;
		}
		TotalCount = 0;
		SetRandomValue();
		EngineerAlpha.SpriteColor = new Color(1,1,1,1);
		SceneCamera.Instance.ZoomCamera.enabled = true;
		Blood.Hidden = true;
	}

	public override void SetWinState()
	{
		base.SetWinState();
		SceneCamera.Instance.ZoomCamera.enabled = false;
		Blood.Hidden = true;
	}

	public override void SkipPuzzle ()
	{
		base.SkipPuzzle();
	}

	public override void Win ()
	{
		base.Win ();
	}

}
