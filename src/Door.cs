/*
 * Door that opens like other Openables but refuses the last row's door until end-game mode,
 * reports openings and nearness to the achievement and hint systems, and on entry moves the player
 * through, then closes itself one second later.
 */
using UnityEngine;
using System.Collections;

public class Door : Openable {

	public Wall wall;
	
	public Position leadsTo;
	
	public bool disappearAfterExit = true;
	
	private bool isEndDoor
	{
		get
		{
			// With depth 5, the door on row 4 is the end door.
			return this.wall.position.row == GameData.info.depth-1;
		}
	}
	
	public void Awake() {
		
		Opened += OnOpened;
		
		Entered += OnEntered;
		
	}
	
	protected override bool TryOpen()
	{
		if ( isEndDoor )
		{
			if ( GameManager.main.endGameMode)
				return base.TryOpen();
			
			Debug.Log ("I need the map first!");
			
			return false;
		}
		return base.TryOpen();
	}
	
	
	void OnOpened()
	{
		// Openings within ten seconds of level load earn no achievement.
		if ( Time.timeSinceLevelLoad > 10 && !isEndDoor )
			AchievementHelper.DoorOpened();
	}
	
	void OnEntered()
	{
		StartCoroutine (EnteringSequence());
	}
	
	public override void CanInteract()
	{
		// No hint flags are set in the first four seconds after load.
		if ( Time.timeSinceLevelLoad < 4 ) return;
		
		if ( isEndDoor )
			Hint.HelpVars.atEndDoor = true;
		else
			Hint.HelpVars.atDoor = true;
	}
	
	IEnumerator EnteringSequence()
	{
		Player.main.EnterDoor( this );

		Hint.HelpVars.doorEntered = true;
				
		// Not while a hint sequence has hints to come: showing it would cut the sequence off.
		if ( !isEndDoor && !HelperTextGame.main.helpTextQueued )
		{
			HelperTextGame.main.ShowHelp( new HintCheckpoint(), false );
		}
		
		float close = Time.time + 1f;
		
		while( Time.time < close )
			yield return null;
		
		Close();
	}
}
