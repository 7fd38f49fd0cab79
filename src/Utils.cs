using UnityEngine;

//
// Helpers shared by the game's scripts.
//
public static class Utils
{
    //
    // Loads a texture from a Resources path.
    //
    public static Texture2D LoadTexture(string path)
    {
        return Resources.Load(path, typeof(Texture2D)) as Texture2D;
    }

    //
    // The GUI scale of this screen against the 1024 pixel wide layout.
    //
    public static float Scale
    {
        get { return Screen.width / 1024f; }
    }

    //
    // Scales a rectangle's position and size.
    //
    public static Rect ScaleRect(Rect rect, float scale)
    {
        return new Rect(rect.x * scale, rect.y * scale, rect.width * scale, rect.height * scale);
    }

    //
    // The object drawn at a screen point, or null.
    //
    public static GameObject PickObject(Vector2 screenPos)
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out hit))
            return hit.collider.gameObject;
        return null;
    }

    //
    // How far 'to' lies ahead of 'from' on the 0..1 loop, in [0, 1).
    //
    public static float TimeDistance(float to, float from)
    {
        float distance = (to - from) % 1;
        return distance < 0 ? distance + 1 : distance;
    }

    //
    // The object of the next track event of the given type after 'station', round the loop.
    //
    public static GameObject NextTrackEventObject(GameObject station, TrackEventType type)
    {
        TrackEventsDispatcher dispatcher = GameObject.Find("/Train").GetComponent<TrackEventsDispatcher>();
        int index = dispatcher.TrackEventObjects.IndexOf(station);
        int count = dispatcher.TrackEventObjects.Count;
        for (int i = 1; i <= count; i++)
        {
            if (dispatcher.TrackEventsType[(index + i) % count] == type)
                return dispatcher.TrackEventObjects[(index + i) % count];
        }
        return null;
    }
}
