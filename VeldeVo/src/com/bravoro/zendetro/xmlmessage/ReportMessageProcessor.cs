/*
 * Parses an XML report into a ReportMessage holding its name, time, type id, column headers and
 * row cells, and from the same rows derives an OrderHistoryMessage. Documents without a table
 * element are first converted to the table layout by Utils.TransformToPT2Report. Each row is read
 * as a key in its first cell and a value in its second, and keys are matched case-insensitively by
 * substring. The order history message is returned ahead of the report only when both its price
 * and quantity came out positive.
 */
using System;
using System.Collections;
using System.IO.Compression;
using System.Xml;
using com.bravoro.zendetro.message;
using com.bravoro.zendetro.message.dialog;
using com.bravoro.zendetro.util;

namespace com.bravoro.zendetro.xmlmessage
{
   public class ReportMessageProcessor:IXMLProcessor
   {
      private Object parentDecoder;

      public ReportMessageProcessor()
      {
      }

      public Object ParentDecoder
      {
         get { return parentDecoder; }
         set { parentDecoder = value; }
      }

       public virtual Message[] processXMLMessage( String xmlText )
       {
        ReportMessage xml = new ReportMessage();
        xml.XMLText = xmlText;
        XmlDocument document = new XmlDocument();
        // LoadXml throws on malformed text and nothing here catches it, so the exception reaches
        // the caller.
        document.LoadXml( xmlText );

         XmlNodeList nlList = document.GetElementsByTagName( "table" );
         if ( nlList == null || nlList.Count <= 0 )
         {
            document = Utils.TransformToPT2Report( document );
         }
        XmlNode root = document.GetElementsByTagName( "report" )[0];
        // The first report element must exist and carry a name attribute, otherwise a
        // NullReferenceException propagates.
        xml.Name = root.Attributes[@"name"].Value;
        
        try
        {
         // A missing or non-numeric time falls back to the current local time instead of failing
         // the parse.
         xml.Time = Utils.getTime( Convert.ToInt64( root.Attributes[@"time"].Value ) );
        }
        catch ( Exception e )
        {
         xml.Time = DateTime.Now;
        }
        try
        {
         xml.TypeId = Convert.ToInt32( root.Attributes[@"typeId"].Value );
        }
        catch ( Exception e )
        {
         //sometime the value is empty, so just skip it
        }

        // Headers come from the children of the first th element; every other child of the first
        // table is a row whose cell texts are kept in order, so rows may differ in length.
        XmlNode thNode = document.GetElementsByTagName( "th" )[0];
        ArrayList headers = new ArrayList();
        foreach ( XmlNode node in thNode.ChildNodes )
         headers.Add( node.InnerText );
        XmlNode tableNode = document.GetElementsByTagName( "table" )[0];
        ArrayList array = new ArrayList();
        foreach ( XmlNode tr in tableNode.ChildNodes )
        {
         if ( tr.Name != @"th" )
         {
         ArrayList strLst = new ArrayList();
         foreach ( XmlNode td in tr.ChildNodes )
         {
            strLst.Add( td.InnerText );
         }
         array.Add( strLst.ToArray( typeof( string ) ) );
         }
        }
        xml.Headers = (string[])( headers.ToArray( typeof( string ) ) );
        xml.Data = new string[array.Count][];
        for ( int i = 0; i < array.Count; i++ )
        {
         xml.Data[i] = (string[])array[i];
        }
        OrderHistoryMessage m = new OrderHistoryMessage();

        if (xml.Data != null)
        {

           // Order type starts as market and changes only if some row key contains "type".
           m.OrderType = Const.VALUE_MARKET;
        
           try
           {
              // A first pass sets the symbol from any key containing "instrument", because in the
              // ordered checks below a key such as "instrument number" would match "number" first
              // and never reach the instrument branch.
              foreach ( string[] field in xml.Data)
              {
                 String key = field[0].ToString().ToLower();

                 try
                 {

                    // A row with a single cell fails at field[1]; the inner catch logs it and
                    // continues with the next row.
                    if ( key.IndexOf( @"instrument" ) > -1 )
                    {
                       m.Symbol = field[1];
                    }
                 }
                 catch ( Exception e )
                 {
                    Utils.log( " " + e.Message );
                 }
              }
              foreach ( string[] field in xml.Data)
              {
                 String key = field[0].ToString().ToLower();

                 try
                 {

                    // Checks run in this order and the first match wins, so "account" beats
                    // "user", "user" applies only while no account is set, and a key like "price
                    // type" is taken as price, not type.
                    if ( key.IndexOf( "account" ) > -1 )
                    {
                       m.Account = field[1];
                       m.TraderId = field[1];
                       
                    }
                    else if ( key.IndexOf( "user" ) > -1 && String.IsNullOrEmpty( m.Account) )
                    {
                       m.Account = field[1];
                       m.TraderId = field[1];
                    }
                    else if ( key.IndexOf( "number" ) > -1 )
                    {
                       m.OrderNumber = field[1].ToString();
                       // The order number is prepended and the order type appended, so the token
                       // reads number then "#" and type name whichever row comes first.
                       m.Token = m.OrderNumber + m.Token;
                    }
                    else if ( key.IndexOf( "price" ) > -1 )
                    {
                       float val = 0.0f;
                       CommonLib.Utils.TryParseFloat( Convert.ToString( field[1] ), ref val );
                       m.Price = val;
                    }
                    else if ( key.IndexOf( "instrument" ) > -1 )
                    {
                       m.Symbol = field[1];
                    }
                    else if ( key.IndexOf( "amount" ) > -1 )
                    {
                       float val = 0.0f;
                       CommonLib.Utils.TryParseFloat( Convert.ToString( field[1] ), ref val );
                       m.Quantity = val;
                       // Display quantity truncates the parsed amount, e.g. 2.7 becomes 2.
                       m.DisplayQuantity = (int)val;
                    }
                    else if ( key.IndexOf( "operation" ) > -1 )
                    {
                       m.BuySell = Const.getBuySell( field[1]);
                    }
                    else if ( key.IndexOf( "type" ) > -1 ) 
                    {
                       m.OrderType = Const.getOrderTypeByName( field[1] );
                       m.Token =  m.Token + "#" + Const.getOrderTypeStr( m.OrderType);
                    }
                 }
                 catch ( Exception e )
                 {
                    Utils.log( " " + e.Message );
                 }
              }
              m.Date = xml.Time;
              m.Time = xml.Time;

              m.Message = xml.Name;

              // Event comes from the report name by substring, first match wins: Create gives
              // Live, Remove Removed, Open Opened, Close Closed, and everything else,
              // modifications included, Live.
              if ( xml.Name.IndexOf( "Create" ) != -1 )
              {
                 m.Event = "Live";
              }
              else if ( xml.Name.IndexOf( "Remove" ) != -1 )
              {
                 m.Event = "Removed";
              }
              else if ( xml.Name.IndexOf( "Open" ) != -1 )
              {
                 m.Event = "Opened";
              }
              else if ( xml.Name.IndexOf( "Close" ) != -1 )
              {
                 m.Event = "Closed";
              }
              else if ( xml.Name.IndexOf( "Modif" ) != -1 && xml.Name.IndexOf( "rder" ) != -1 )
              {
                 m.Event = "Live";
              }
              else
              {
                 m.Event = "Live";
              }
           }
           catch ( Exception e )
           {
              Utils.log( "Error ReportFX.CreateReport " + e.Message );
           }
        }

        // A zero or negative price or quantity, including the defaults left when those rows are
        // absent, returns only the report.
        if (m.Price > 0 && m.Quantity > 0)
        {
           return new Message[] { m, xml };
        }

        return new Message[] { xml };
       }
   }
}
