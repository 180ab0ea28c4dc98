/*
 * Declares nested event types. The death event is typed on Man through EventBaseArg, and the rest
 * derive from plain EventBase.
 */
using UnityEngine;

public class MessageImp{
	
	public class DIE_MAN:EventBaseArg<Man>{}
	
	public class GAME_FINISH:EventBase{}
	
	public class GAME_RELIVE:EventBase{}
	
	public class UNLOCK_ALL_CHARACTER:EventBase{}
	
	public class COUNT_DOWN_FINISH:EventBase{}
	
	public class COIN_UPDATED:EventBase{}
}
