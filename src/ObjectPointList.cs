/// <summary>
/// Accumulates an integer point total that addPoints raises and getPoints returns.
/// </summary>
public class ObjectPointList
{
    private string name;
    private int points;

    public int getPoints()
    {
        return points;
    }

    public void addPoints(int points)
    {
        this.points += points;
    }
}
