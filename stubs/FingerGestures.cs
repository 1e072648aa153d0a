// Stand-in for the FingerGestures plug-in: the swipe gesture the scripts receive in OnSwipe. The
// host's swipe command sends OnSwipe to the scripts as the plug-in's recogniser would.
public class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }
}

public class SwipeGesture
{
	public FingerGestures.SwipeDirection Direction;
	public SwipeGesture(FingerGestures.SwipeDirection direction) { Direction = direction; }
}
