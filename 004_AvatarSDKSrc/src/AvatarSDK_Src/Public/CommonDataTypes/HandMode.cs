namespace LanneVo
{
    public enum HandMode
    {
        Both = 0,
        Right = 1,
        Left = 2
    }
}
