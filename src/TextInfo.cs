/*
 * Holds a text colour, size and content string, which only the constructor sets.
 */
using UnityEngine;

public class TextInfo
{
    public Color _colour { get; private set; }
    public float _size { get; private set; }
    public string _content  { get; private set; }

    public TextInfo(Color colour, float size, string content)
    {
        _colour = colour;
        _size = size;
        _content = content;
    }
}
