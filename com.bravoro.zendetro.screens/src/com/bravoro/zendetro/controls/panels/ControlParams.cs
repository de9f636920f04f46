/// @file ControlParams.cs
/// @brief Defines ControlParams class in com.bravoro.zendetro.controls.panels namespace.
namespace com.bravoro.zendetro.controls.panels {
  public class ControlParams {
    
    public decimal Max;
    
    public decimal Min;
    
    public decimal Value;
    
    private string InnerCurrency = "$";
    
    /// <summary>
    /// Starts true, so a fresh instance's ToString yields "1" until this is cleared.
    /// </summary>
    public bool Allowed = true;
    
    public string Text = "";
    
    	/// <summary>
    	/// Encodes only Allowed, giving "0" when false and "1" otherwise, so instances differing in
    	/// Max, Min or Value produce the same string.
    	/// </summary>
    	public override string ToString() {
  		if (Allowed == false) {
  			return "0";
  		}
  		else {
  			return "1";
  		}
  	}
    
    public decimal Inc = 1;
    
    public decimal CtrlInc = 1;
    
    public decimal AltInc = 1;
    
    public int DecimalPlaces = 2;
  }
}
