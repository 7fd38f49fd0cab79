/// <summary>
/// The touch type a listener is added to TouchManager for.
/// </summary>
public enum TouchTypes
{
	TOUCH_FINGER_UP
}
