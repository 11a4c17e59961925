/// <summary>
/// Screen size in pixels plus a full-screen flag, as passed to Screen.SetResolution.
/// </summary>
public struct Resolution 
{
    public int width;
    public int height;
    public bool isFull;

    public Resolution(int width, int height, bool isFull) {
        this.width = width;
        this.height = height;
        this.isFull = isFull;
    }
}
