using UnityEngine;

/// <summary>
/// Shows emojis over a player; each emoji is a child object named after it.
/// </summary>
public class EmojiHandler : MonoBehaviour
{
    public void DrawEmojis(string emoji, EmojiHandler other)
    {
        foreach (Transform child in transform)
        {
            if (child.name == emoji)
            {
                child.gameObject.SetActive(true);
            }
        }
        if (other != null)
        {
            other.DrawEmojis(emoji, null);
        }
    }
}
