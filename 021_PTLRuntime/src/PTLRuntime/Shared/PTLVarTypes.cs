namespace PTLRuntime.Shared
{
	/// <summary>
	/// Internal is 0; ParamByVal and ParamByRef follow Local in declaration order.
	/// </summary>
	public enum PTLVarTypes
	{
		Internal = 0,
		Imported,
		Exported,
		Input,
		Local,
		ParamByVal,
		ParamByRef,
		ReturnValue
	}
}
