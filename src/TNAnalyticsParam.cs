// One name and value of an analytics event
public class TNAnalyticsParam
{
	public string name;
	public string value;

	public TNAnalyticsParam(string _name, string _value)
	{
		name = _name;
		value = _value;
	}
}
