namespace Lanlavel.Core
{
    public enum Frame
    {
        One = 1
    }
}
