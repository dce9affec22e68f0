/// <summary>
/// Groups an auto-play summary with its result totals and averages.
/// </summary>
public struct AutoPlaySnapshot
{
	public AutoPlaySummary summary;

	public AutoPlayResultsItem totals;

	public AutoPlayResultsItem average;
}
