/// <summary>
/// One row of the stats list (StatListController): a label and its value.
/// </summary>
public class Stat
{
    public string label;
    public string value;

    public Stat(string label, string value)
    {
        this.label = label;
        this.value = value;
    }
}
