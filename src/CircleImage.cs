using UnityEngine.UI;

/// <summary>
/// Round portrait image; the head pictures are set through overrideSprite like any Image.
/// </summary>
public class CircleImage : Image {
}
