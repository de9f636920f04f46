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
		ReturnValue,
		// Names the compiler uses: passing modes and link kinds.
		In = ParamByVal,
		Ref = ParamByRef,
		Out = ReturnValue,
		PTLStaticVar = Internal,
		PTLPublicVar = Exported,
		PTLExtVar = Input,
		PTLConstVar = 8
	}
}
