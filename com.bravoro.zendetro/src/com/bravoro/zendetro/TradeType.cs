/*
 * Byte codes for kinds of trade record; ORDER and OPEN_ORDER share the value 0, so they compare
 * equal.
 */
namespace com.bravoro.zendetro {

    public class TradeType {
        public const byte OPEN_ORDER = 0;
        public const byte SL_ORDER = 1;
        public const byte TP_ORDER = 2;
        public const byte ORDER = 0;
        public const byte POSITION = 3;
        public const byte ALERT = 4;
        public const byte EVENT = 5;
        public const byte NEWS = 6;
    }
}
