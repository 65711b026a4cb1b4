/// <summary>
/// Static hub of four parameterless events. Each Trigger method invokes its event only when it has
/// subscribers, so firing one with none attached does nothing.
/// </summary>
public static class GameEventManager {
	public delegate void GameEvent();
	public static event GameEvent NextCircle;
	public static event GameEvent HitCircle;
	public static event GameEvent GameStart;
	public static event GameEvent GameOver;

	public static void TriggerNextCircle(){
		if (NextCircle != null) {
			NextCircle();
		}
	}

	public static void TriggerHitCircle(){
		if(HitCircle != null){
			HitCircle();
		}
	}

	public static void TriggerGameStart(){
		if(GameStart != null){
			GameStart();
		}
	}

	public static void TriggerGameOver(){
		if(GameOver != null){
			GameOver();
		}
	}
}
