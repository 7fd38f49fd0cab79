using UnityEngine;

/// <summary>
/// The lever that sets the train's target speed: a finger on it posts its height, 0 at the bottom
/// edge to 1 at the top. Hidden, it ignores touches.
/// </summary>
public class SpeedLever : MonoBehaviour
{
	void Awake()
	{
		TouchManager.AddListener(TouchTypes.TOUCH_FINGER_UP, this);
		Messenger<bool>.addListener(MessageType.ShowSpeedLever, OnShow);
		// Shown again once the train stands in a station, so it can leave.
		Messenger.addListener(MessageType.OnStoppedStation, delegate { OnShow(true); });
	}

	public bool OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		return moveLever(fingerPos);
	}

	public bool OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		return moveLever(fingerPos);
	}

	bool moveLever(Vector2 fingerPos)
	{
		if (!guiTexture.enabled || !guiTexture.HitTest(fingerPos))
			return false;
		Rect rect = guiTexture.GetScreenRect();
		Messenger<float>.postMessage(MessageType.ChangeTargetTrainSpeed, (fingerPos.y - rect.y) / rect.height);
		return true;
	}

	void OnShow(bool show)
	{
		guiTexture.enabled = show;
	}
}
