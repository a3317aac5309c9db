/*
 * A game server reply: whether it succeeded, its text, and that text parsed as JSON.
 */
public class ServerResult
{
	public bool state;
	public string text;
	public JSONObject json;

	public ServerResult(bool _state, string _text)
	{
		state = _state;
		text = _text;
		json = JSONObject.Create(_text);
	}
}
