/*
 * Defines order submission codes with fixed values and equity kinds stored as character codes.
 */
using com.bravoro.zendetro;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.xmlmessage;
using com.bravoro.zendetro.util;


namespace DortaDor
{
    public enum SubmitOrderTypes { TDAPI_SUBMIT_New = 1, TDAPI_SUBMIT_Cancel = 3, TDAPI_SUBMIT_Modify = 5 };
    public enum EquityType{Stock = 'S', Option = 'O', Future = 'F'}
}
