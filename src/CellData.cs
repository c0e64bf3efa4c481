using SimpleJSON;

// One row of the home list: its prefab type, height and data.
public class CellData
{
    public string type;
    public int index;
    public float height;
    public JSONClass data;

    public CellData(string type, int index, float height, JSONClass data)
    {
        this.type = type;
        this.index = index;
        this.height = height;
        this.data = data;
    }
}
