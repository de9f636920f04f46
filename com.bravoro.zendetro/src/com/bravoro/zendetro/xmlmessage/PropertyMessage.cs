namespace com.bravoro.zendetro.xmlmessage
{
    using System;

    using com.bravoro.zendetro.message;

    /// <summary>
    /// Message class for user defined properties.
    /// A <see cref="PropertyMessage"/> holds one property which 
    /// consists of a <see cref="PropertyMessage.Name"/> and a 
    /// <see cref="PropertyMessage.Value"/>.
    /// </summary>
    public class PropertyMessage : XMLMessage
    {
        /// <summary>
        /// The property name.
        /// </summary>
        private String strName;
        /// <summary>
        /// The property value.
        /// </summary>
        private String strValue;
        #region ----- properties ------
        /// <summary>
        /// The name of the property. This should be someting of the form
        /// "myCompany.myIntProperty" to prevent collisions.
        /// </summary>
        public virtual String Name
        {
            // No format is enforced; names are stored as given.
            set
            {
                strName = value;
            }
            get
            {
                return strName;
            }
        }
        /// <summary>
        /// The value of the property in text format.
        /// </summary>
        public virtual String Value
        {
            set
            {
                strValue = value;
            }
            get
            {
                return strValue;
            }
        }
        #endregion

        #region ---- constructor -----
        /// <summary>
        /// Creates a new PropertyMessage instance with PropertyMessage.CODE_XML_PROPERTY
        /// as its code.
        /// </summary>
        public PropertyMessage()
            : base()
        {
            // Every instance carries the property code, so receivers can tell it from other XML
            // messages.
            Code = CODE_XML_PROPERTY;
        }
        #endregion
        #region ---- methods ------

        /// <summary>
        /// Returns the class name, the property name and the property 
        /// value as a String.
        /// </summary>
        /// <returns>
        /// A debug String containing the <code>PropertyMessage</code> class name,
        /// its <see cref="Name"/> and <see cref="Value"/>.
        /// </returns>
        override public String ToString()
        {
            // Null name or value shows as empty text here.
            return "XMLProperty-> Name: " + strName + " Value: " + strValue;
        }
        #endregion


    }
}
