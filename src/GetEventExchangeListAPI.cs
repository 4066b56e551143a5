/// <summary>
/// Fetches the event exchange list and its items; the same request and reply as the normal list,
/// at its own URL (the class name).
/// </summary>
public class GetEventExchangeListAPI : GetExchangeListAPI
{
	public GetEventExchangeListAPI(OnSuccess onSuccess) : base(onSuccess)
	{
	}
}
