/// <summary>
/// An int kept masked in memory, so it is not found by its plain value
/// </summary>
public class safeint
{
    private static readonly System.Random random = new System.Random();

    private int mask;
    private int masked;

    public safeint(int value)
    {
        mask = random.Next(int.MinValue, int.MaxValue);
        this.value = value;
    }

    public int value
    {
        get { return masked ^ mask; }
        set { masked = value ^ mask; }
    }
}
