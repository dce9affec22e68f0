/// <summary>
/// Reports whether an asynchronous request succeeded, with an info text.
/// </summary>
public interface ISuccessOrFailHandler
{
	void SuccessOrFailCallback(bool success, string info);
}
