/// <summary>
/// Holds one ticker entry, an id and the text HomeNews scrolls.
/// </summary>
public class OneLineNewsData
{
	public string news_id;
	public string text;
};
