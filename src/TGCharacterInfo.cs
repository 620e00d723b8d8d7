/// <summary>
/// Holds a character's name, cost, info text, image name and image index, plus a body offset that
/// the constructor leaves at zero.
/// </summary>
public class TGCharacterInfo
{
    public string _name = string.Empty;
    public int _cost;
    public string _info = string.Empty;
    public string _image = string.Empty;
    public int _imageIndex;

    public UnityEngine.Vector2 bodyOffset;

    public TGCharacterInfo(string name, int cost, string info, string image, int imgIndex)
    {
        _name = name;
        _cost = cost;
        _info = info;
        _image = image;
        _imageIndex = imgIndex;
    }
}
