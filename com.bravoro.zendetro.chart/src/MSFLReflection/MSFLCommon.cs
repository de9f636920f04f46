using System;
using System.Runtime.InteropServices;

namespace MSFLReflection
{
	/// <summary>
	/// These structs use the default sequential layout, so field order and types set the marshaled
	/// layout. Reordering or retyping a field changes what the native side reads.
	/// </summary>
	public struct MSFLDirectoryStatus_struct
	{
		public ushort dwTotalSize;
		/// <summary>
		/// BOOL is an int-based enum, so each field is four bytes wide and holds 0 or 1.
		/// </summary>
		public BOOL bExists;
		public BOOL bInUse;
		public BOOL bMetaStockDir;
		public ushort wDriveType;
		public BOOL bOpen;
		public BOOL bReadOnly;
		public BOOL bUserInvalid;
		public byte cDirNumber;				// DOS Drive Number (1-based - 1=Drive A, 2=Drive B...)
		public uint dwNumOfSecurities;
	}//MSFLDirectoryStatus_struct

	public struct MSFLLibraryKey_struct
	{
		public uint dwTotalSize;
		public uint dwReserved1;
		public uint dwReserved2;
		/// <summary>
		/// ByValTStr with SizeConst 12 is a fixed buffer that includes the terminator, so a key
		/// holds at most 11 characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=12)]public string szKey;
	}//MSFLLibraryKey_struct

	/// <summary>
	/// Represents a FineLine price or data record
	/// </summary>
	public struct MSFLPriceRecord_struct
	{
		public Int32 lDate;
		public Int32 lTime;
		public float fOpen;
		public float fHigh;
		public float fLow;
		public float fClose;
		public float fVolume;
		public float fOpenInt;
		public ushort wDataAvailable;
	}//MSFLPriceRecord_struct

	public struct MSFLSecurityIdentifier_struct
	{
		public uint dwTotalSize;
		public byte cDirNumber;				// DOS Drive Number (0-based - 0=Drive A, 1=Drive B...)
		/// <summary>
		/// Fixed 15-character buffer, so at most 14 characters plus the terminator.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]public string szSymbol;
		public byte cPeriodicity;
		public ushort wInterval;
		public BOOL bComposite;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]public string szCompSymbol;
		public byte cCompOperator;
	}//MSFLSecurityIdentifier_struct

	public struct MSFLSecurityInfo_struct
	{
		public uint dwTotalSize;
		public Int32 hSecurity;
		/// <summary>
		/// Fixed 46-character buffer, so names longer than 45 characters are cut short.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=46)]public string szName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]public string szSymbol;
		public byte cPeriodicity;
		public ushort wInterval;
		public BOOL bComposite;
		public BOOL bFlagged;
		public byte ucDisplayUnits;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=15)]public string szCompSymbol;
		public byte cCompOperator;
		public float fCompFactor1;
		public float fCompFactor2;
		public Int32 lFirstDate;
		public Int32 lLastDate;
		public Int32 lFirstTime;
		public Int32 lLastTime;
		public Int32 lStartTime;
		public Int32 lEndTime;
		public Int32 lCollectionDate;
		public Int32 lMostRecentAdjDate;
		public float fMostRecentAdjRatio;
		public ushort wDataAvailable;
	}//MSFLSecurityInfo_struct

	public enum MSFL_Find_Modes
	{
		MSFL_FIND_CLOSEST_PREV = 0x00,		//	Finds the closest date on or before lPartialDate
		MSFL_FIND_CLOSEST_NEXT = 0x01,		//	Finds the closest date on or after lPartialDate
		MSFL_FIND_EXACT_MATCH = 0x02,		//	Finds the exact date of lPartialDate (unless daily data is being shown inif
			//	intraday is selected, in which case all records of a single date
			//	are marked) 
		MSFL_FIND_USE_CURRENT_POS = 0x03,	//	MSFL will use the current record as its starting point.
			//	Used for finding additional records of an already found date
			//	(intraday only). 
	}//MSFL_Find_Modes

	/// <summary>
	/// Structure containing 2 elements denoting a date and time value
	/// </summary>
	public struct tagDateTime
	{
		public Int32 lDate;
		public Int32 lTime;
	}//tagDateTime

	/// <summary>
	///	Boolean data type
	/// </summary>
	public enum BOOL
	{
		FALSE = 0, 
		TRUE = 1
	};//BOOL
}//MSFLReflection
