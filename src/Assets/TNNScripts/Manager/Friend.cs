[System.Serializable]
public class Friend
{
	public string name;
	public string id;

	public Friend(string name, string id)
	{
		this.name = name;
		this.id = id;
	}
}
