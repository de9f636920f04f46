namespace PTLRuntime.Shared
{
	/// <summary>
	/// Empty is 4 rather than 0, so a default ProjectType means Strategy.
	/// </summary>
	public enum ProjectType
	{
		Strategy = 0,
		Indicator = 1,
		Autobroker = 2,
		Package = 3,
		Empty = 4
	}
}
