/*
 * Protects byte arrays and strings by masking each byte with a random byte and appending a 16-byte
 * keyed tag, then checks that tag and unmasks the data on the way back. Encrypt turns every input
 * byte into a pair of masked byte and mask, runs the private digest over the pairs, and appends
 * its four words, each XORed with key words taken from a Guid. Decrypt recomputes the digest over
 * everything but the last 16 bytes, throws when the tag differs, and XORs each pair back. The
 * static string helpers always use the parameterless key and carry data as lowercase hex. The Key
 * setter and the digest's final XOR take the same lock on the instance.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace AutomaticUpdateAgent
{
  public class MD5EncryptionProvider
  {
    #region fields
    /// <summary>
    /// Key words XORed into the digest output; every constructor overwrites these starting values
    /// through the Key setter.
    /// </summary>
    protected UInt32 FKeyA = 0xffffffff;
    protected UInt32 FKeyB = 0xffffffff;
    protected UInt32 FKeyC = 0xffffffff;
    protected UInt32 FKeyD = 0xffffffff;

    private Guid FKey;
    #endregion

    #region constructors
    public MD5EncryptionProvider(string guid)
    {
      Key = new Guid(guid);
    }


    public MD5EncryptionProvider(Guid guid)
    {
      Key = guid;
    }
    #endregion

    #region public members
    public Guid Key
    {
      // Setting the key splits the Guid's 16 bytes into four 32-bit words, bytes 0–3 into FKeyA
      // through bytes 12–15 into FKeyD; the lock means a reader of the words never sees half of an
      // old key and half of a new one.
      get
      {
        lock (this)
        {
          return FKey;
        }
      }
      set
      {
        lock (this)
        {
          FKey = value;
          Byte[] keyBytes = FKey.ToByteArray();
          FKeyA = BitConverter.ToUInt32(keyBytes, 0);
          FKeyB = BitConverter.ToUInt32(keyBytes, 4);
          FKeyC = BitConverter.ToUInt32(keyBytes, 8);
          FKeyD = BitConverter.ToUInt32(keyBytes, 12);
        }
      }
    }


    /// <summary>
    /// Fixed default key shared by EncryptString and DecryptString, so text written by one can be
    /// read back by the other.
    /// </summary>
    public MD5EncryptionProvider()
    {
      Key = new Guid(0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0);
    }
    #endregion


    #region protected members
    /// <summary>
    /// Packs the four digest words into 16 bytes, a first and d last, each in BitConverter's
    /// machine byte order.
    /// </summary>
    private unsafe Byte[] MD5(Byte[] message)
    {
      uint a, b, c, d;
      MD5(message, out a, out b, out c, out d);

      Byte[] a_ = BitConverter.GetBytes(a);
      Byte[] b_ = BitConverter.GetBytes(b);
      Byte[] c_ = BitConverter.GetBytes(c);
      Byte[] d_ = BitConverter.GetBytes(d);

      Byte[] result = new Byte[] {a_[0], a_[1], a_[2], a_[3], 
                                  b_[0], b_[1], b_[2], b_[3], 
                                  c_[0], c_[1], c_[2], c_[3], 
                                  d_[0], d_[1], d_[2], d_[3]};

      return result;
    }


    private unsafe void MD5(Byte[] message, out UInt32 _a, out UInt32 _b, out UInt32 _c, out UInt32 _d)
    {
      int messageLengthBytes = message.Length;

      // Rounds the length up to a multiple of 64 and adds one more block when fewer than 8 bytes
      // would remain after the message, e.g. 3 bytes gives 64, 60 bytes gives 64 then 128, and 0
      // bytes gives 64; a null message throws here.
      int totalLength = messageLengthBytes + (64 - (messageLengthBytes % 64));
      if (totalLength - 8 < messageLengthBytes)
        totalLength += 64;
      ulong messageLenghtBits = (ulong)messageLengthBytes;

      //allocate message
      Byte* messageBytes = (byte*)Marshal.AllocHGlobal(totalLength).ToPointer();
      // Copies the message, places a single 1 byte right after it and zero-fills the rest of the
      // buffer.
      int vagy = 0;
      for (; vagy < totalLength; ++vagy)
      {
        if (vagy < messageLengthBytes)
          messageBytes[vagy] = message[vagy];
        else
          messageBytes[vagy] = vagy == messageLengthBytes ? (Byte)1 : (Byte)0;
      }

      //message length
      vagy = 0;
      // Writes the message length in bytes into the last eight bytes of the buffer, lowest byte
      // first.
      for (; vagy < 8; ++vagy)
        messageBytes[totalLength - 8 + vagy] = (Byte)((messageLenghtBits >> (8 * vagy)) & 0xFF);


      // Running state carried across blocks; A–D are working copies mixed within one block.
      UInt32 a = 0x01234567;
      UInt32 b = 0x89abcdef;
      UInt32 c = 0xfedcba98;
      UInt32 d = 0x76543210;

      UInt32 A = a;
      UInt32 B = b;
      UInt32 C = c;
      UInt32 D = d;

      //start algorithm
      for (vagy = 0; vagy < totalLength; vagy += 64)
      {
        #region round 1
        // Each 64-byte block is read as sixteen 32-bit words at offsets 0x00 to 0x3c. The four
        // groups use different bitwise selectors and word orders, and each step folds its result
        // into one of A–D, so every word affects all four.
        A = B + ((A + ((B & C) | ((~B) & D)) + *(uint*)(messageBytes + vagy) + 3614090360u) << 7);
        D = A + ((D + ((A & B) | ((~A) & C)) + *(uint*)(messageBytes + vagy + 0x04) + 3905402710u) << 12);
        C = D + ((C + ((D & A) | ((~D) & B)) + *(uint*)(messageBytes + vagy + 0x08) + 606105819u) << 17);
        B = C + ((B + ((C & D) | ((~C) & A)) + *(uint*)(messageBytes + vagy + 0x0c) + 3250441966u) << 22);

        A = B + ((A + ((B & C) | ((~B) & D)) + *(uint*)(messageBytes + vagy + 0x10) + 4118548399u) << 6);
        D = A + ((D + ((A & B) | ((~A) & C)) + *(uint*)(messageBytes + vagy + 0x14) + 1200080426u) << 17);
        C = D + ((C + ((D & A) | ((~D) & B)) + *(uint*)(messageBytes + vagy + 0x18) + 2821735955u) << 4);
        B = C + ((B + ((C & D) | ((~C) & A)) + *(uint*)(messageBytes + vagy + 0x1c) + 4249261313u) << 11);

        A = B + ((A + ((B & C) | ((~B) & D)) + *(uint*)(messageBytes + vagy + 0x20) + 1770035416u) << 2);
        D = A + (D + ((A & B) | ((~A) & C)) + *(uint*)(messageBytes + vagy + 0x24) + 2336552879u);
        C = D + ((C + ((D & A) | ((~D) & B)) + *(uint*)(messageBytes + vagy + 0x28) + 4294925233u) << 28);
        B = C + ((B + ((C & D) | ((~C) & A)) + *(uint*)(messageBytes + vagy + 0x2c) + 2304563134u) << 28);

        A = B + ((A + ((B & C) | ((~B) & D)) + *(uint*)(messageBytes + vagy + 0x30) + 1804603682u) << 15);
        D = A + ((D + ((A & B) | ((~A) & C)) + *(uint*)(messageBytes + vagy + 0x34) + 4254626195u) << 12);
        C = D + ((C + ((D & A) | ((~D) & B)) + *(uint*)(messageBytes + vagy + 0x38) + 2792965006u) << 23);
        B = C + ((B + ((C & D) | ((~C) & A)) + *(uint*)(messageBytes + vagy + 0x3c) + 1236535329u) << 19);
        #endregion


        #region round 2
        // Second group: same step shape with a different selector and the words taken in a
        // different order.
        A = B + ((A + ((B & D) | (C & (~D))) + *(uint*)(messageBytes + vagy + 0x04) + 4129170786u) << 2);
        D = A + ((D + ((A & C) | (B & (~C))) + *(uint*)(messageBytes + vagy + 0x18) + 3225465664u) << 1);
        C = D + (C + ((D & B) | (A & (~B))) + *(uint*)(messageBytes + vagy + 0x2c) + 627989073u);
        B = C + ((B + ((C & A) | (D & (~A))) + *(uint*)(messageBytes + vagy) + 3921069994u) << 21);

        A = B + ((A + ((B & D) | (C & (~D))) + *(uint*)(messageBytes + vagy + 0x14) + 3593408605u) << 14);
        D = A + ((D + ((A & C) | (B & (~C))) + *(uint*)(messageBytes + vagy + 0x28) + 38016083u) << 18);
        C = D + ((C + ((D & B) | (A & (~B))) + *(uint*)(messageBytes + vagy + 0x3c) + 3634488961u) << 10);
        B = C + ((B + ((C & A) | (D & (~A))) + *(uint*)(messageBytes + vagy + 0x10) + 3889429448u) << 6);

        A = B + ((A + ((B & D) | (C & (~D))) + *(uint*)(messageBytes + vagy + 0x24) + 568446438u) << 12);
        D = A + ((D + ((A & C) | (B & (~C))) + *(uint*)(messageBytes + vagy + 0x38) + 3275163606u) << 5);
        C = D + ((C + ((D & B) | (A & (~B))) + *(uint*)(messageBytes + vagy + 0x0c) + 4107603335u) << 2);
        B = C + ((B + ((C & A) | (D & (~A))) + *(uint*)(messageBytes + vagy + 0x20) + 1163531501u) << 12);

        A = B + ((A + ((B & D) | (C & (~D))) + *(uint*)(messageBytes + vagy + 0x34) + 2850285829u) << 17);
        D = A + ((D + ((A & C) | (B & (~C))) + *(uint*)(messageBytes + vagy + 0x08) + 4243563512u) << 12);
        C = D + ((C + ((D & B) | (A & (~B))) + *(uint*)(messageBytes + vagy + 0x1c) + 1735328473u) << 8);
        B = C + ((B + ((C & A) | (D & (~A))) + *(uint*)(messageBytes + vagy + 0x30) + 2368359562u) << 20);
        #endregion


        #region round 3
        // Third group mixes with XOR of all three other registers.
        A = B + ((A + (B ^ C ^ D) + *(uint*)(messageBytes + vagy + 0x14) + 4294588738u) << 21);
        D = A + ((D + (A ^ B ^ C) + *(uint*)(messageBytes + vagy + 0x20) + 2272392833u) << 23);
        C = D + ((C + (D ^ A ^ B) + *(uint*)(messageBytes + vagy + 0x2c) + 1839030562u) << 4);
        B = C + ((B + (C ^ D ^ A) + *(uint*)(messageBytes + vagy + 0x38) + 4259657740u) << 15);

        A = B + ((A + (B ^ C ^ D) + *(uint*)(messageBytes + vagy + 0x04) + 2763975236u) << 12);
        D = A + ((D + (A ^ B ^ C) + *(uint*)(messageBytes + vagy + 0x10) + 1272893353u) << 11);
        C = D + ((C + (D ^ A ^ B) + *(uint*)(messageBytes + vagy + 0x1c) + 4139469664u) << 16);
        B = C + ((B + (C ^ D ^ A) + *(uint*)(messageBytes + vagy + 0x28) + 3200236656u) << 23);

        A = B + ((A + (B ^ C ^ D) + *(uint*)(messageBytes + vagy + 0x34) + 681279174u) << 21);
        D = A + ((D + (A ^ B ^ C) + *(uint*)(messageBytes + vagy) + 3936430074u) << 5);
        C = D + ((C + (D ^ A ^ B) + *(uint*)(messageBytes + vagy + 0x0c) + 3572445317u) << 9);
        B = C + ((B + (C ^ D ^ A) + *(uint*)(messageBytes + vagy + 0x18) + 76029189u) << 6);

        A = B + ((A + (B ^ C ^ D) + *(uint*)(messageBytes + vagy + 0x24) + 3654602809u) << 1);
        D = A + ((D + (A ^ B ^ C) + *(uint*)(messageBytes + vagy + 0x30) + 3873151461u) << 3);
        C = D + ((C + (D ^ A ^ B) + *(uint*)(messageBytes + vagy + 0x3c) + 530742520u) << 17);
        B = C + ((B + (C ^ D ^ A) + *(uint*)(messageBytes + vagy + 0x08) + 3299628645u) << 20);

        #endregion


        #region round 4
        // Fourth group uses the OR-with-complement selector before the block result is added back.
        A = B + ((A + (C ^ (B | (~D))) + *(uint*)(messageBytes + vagy) + 4096336452u) << 16);
        D = A + ((D + (B ^ (A | (~C))) + *(uint*)(messageBytes + vagy + 0x1c) + 1126891415u) << 25);
        C = D + ((C + (A ^ (D | (~B))) + *(uint*)(messageBytes + vagy + 0x38) + 2878612391u) << 27);
        B = C + ((B + (D ^ (C | (~A))) + *(uint*)(messageBytes + vagy + 0x14) + 4237533241u) << 21);

        A = B + ((A + (C ^ (B | (~D))) + *(uint*)(messageBytes + vagy + 0x30) + 1700485571u) << 12);
        D = A + ((D + (B ^ (A | (~C))) + *(uint*)(messageBytes + vagy + 0x0c) + 2399980690u) << 31);
        C = D + ((C + (A ^ (D | (~B))) + *(uint*)(messageBytes + vagy + 0x28) + 4293915773u) << 3);
        B = C + ((B + (D ^ (C | (~A))) + *(uint*)(messageBytes + vagy + 0x04) + 2240044497u) << 19);

        A = B + ((A + (C ^ (B | (~D))) + *(uint*)(messageBytes + vagy + 0x20) + 1873313359u) << 14);
        D = A + ((D + (B ^ (A | (~C))) + *(uint*)(messageBytes + vagy + 0x3c) + 4264355552u) << 7);
        C = D + ((C + (A ^ (D | (~B))) + *(uint*)(messageBytes + vagy + 0x18) + 2734768916u) << 20);
        B = C + ((B + (D ^ (C | (~A))) + *(uint*)(messageBytes + vagy + 0x34) + 1309151649u) << 1);

        A = B + ((A + (C ^ (B | (~D))) + *(uint*)(messageBytes + vagy + 0x10) + 4149444226u) << 12);
        D = A + ((D + (B ^ (A | (~C))) + *(uint*)(messageBytes + vagy + 0x2c) + 3174756917u) << 18);
        C = D + ((C + (A ^ (D | (~B))) + *(uint*)(messageBytes + vagy + 0x08) + 718787259u) << 24);
        B = C + ((B + (D ^ (C | (~A))) + *(uint*)(messageBytes + vagy + 0x24) + 3951481745u) << 3);
        #endregion


        // Adding the block result into the running state chains the blocks, so each later block
        // depends on all earlier ones.
        a += A;
        b += B;
        c += C;
        d += D;
      }

      // Shares the Key setter's lock so the four output words all come from one key.
      lock (this)
      {
        _a = a ^ FKeyA;
        _b = b ^ FKeyB;
        _c = c ^ FKeyC;
        _d = d ^ FKeyD;
      }

      // Releases the unmanaged buffer allocated above.
      Marshal.FreeHGlobal(new IntPtr(messageBytes));
    }


    /// <summary>
    /// Output is twice the input length plus 16 tag bytes, e.g. 1 byte in gives 18 bytes out:
    /// {masked, mask, 16 tag bytes}.
    /// </summary>
    public Byte[] Encrypt(Byte[] what)
    {
      int whatLength = what.Length * 2;
      Byte[] intermediate = new Byte[whatLength];
      Random random = new Random();

      int vagy = 0;
      for (; vagy < what.Length; ++vagy)
      {
        // NextDouble is below 1, so the mask falls in 0–254 after truncation.
        Byte enc = (Byte)(random.NextDouble() * 255);
        Byte p = what[vagy];
        p = (Byte)(p ^ enc);
        intermediate[2 * vagy] = p;
        intermediate[2 * vagy + 1] = enc;
      }

      // The tag covers the masked pairs, not the plain input, which matches what Decrypt
      // recomputes over the same bytes.
      Byte[] md5 = MD5(intermediate);
      Byte[] result = new Byte[whatLength + 16];

      vagy = 0;
      for (; vagy < result.Length; ++vagy)
      {
        if (vagy < whatLength)
          result[vagy] = intermediate[vagy];
        else
          result[vagy] = md5[vagy - whatLength];
      }

      return result;
    }
    #endregion


    /// <summary>
    /// Input shorter than 16 bytes makes the array size negative and throws OverflowException.
    /// </summary>
    public Byte[] Decrypt(Byte[] what)
    {
      uint mda, mdb, mdc, mdd;
      int noutat = what.Length - 16;
      Byte[] encrypted = new Byte[noutat];

      int vagy = 0;
      for (; vagy < noutat; vagy++)
        encrypted[vagy] = what[vagy];

      MD5(encrypted, out mda, out mdb, out mdc, out mdd);

      // Rebuilds each tag word from four bytes, lowest first, to compare with the recomputed
      // digest words.
      uint djsza = 16777216u * what[noutat + 3] +
        65536u * what[noutat + 2] +
        256u * what[noutat + 1] +
        what[noutat];

      uint djszb = 16777216u * what[noutat + 7] +
        65536u * what[noutat + 6] +
        256u * what[noutat + 5] +
        what[noutat + 4];

      uint djszc = 16777216u * what[noutat + 11] +
        65536u * what[noutat + 10] +
        256u * what[noutat + 9] +
        what[noutat + 8];

      uint djszd = 16777216u * what[noutat + 15] +
        65536u * what[noutat + 14] +
        256u * what[noutat + 13] +
        what[noutat + 12];

      // Any mismatch, from altered data or a different key, throws before anything is unmasked.
      if (djsza != mda || djszb != mdb || djszc != mdc || djszd != mdd)
        throw new Exception();

      // Example: Encrypt of {0x41} with mask 0x10 stored the pair {0x51, 0x10}; here noutat is 2,
      // and 0x51 ^ 0x10 gives back 0x41. An odd noutat drops its last byte.
      Byte[] decrypted = new Byte[noutat / 2];

      vagy = 0;
      for (; vagy < noutat / 2; vagy++)
      {
        Byte p = what[2 * vagy];
        Byte enc = what[2 * vagy + 1];
        p = (Byte)(p ^ enc);
        decrypted[vagy] = p;
      }

      return decrypted;
    }


    public static string EncryptString(string toSave)
    {
      // ASCII encoding turns characters outside it into '?', and each output byte becomes exactly
      // two lowercase hex digits, so a 3-character string yields (3*2+16)*2 = 44 characters.
      MD5EncryptionProvider mdAkarmi = new MD5EncryptionProvider();
      Byte[] enc = mdAkarmi.Encrypt(Encoding.ASCII.GetBytes(toSave));
      string encStr = "";
      for (int vagy = 0; vagy < enc.Length; ++vagy)
      {
        encStr += enc[vagy] < 16 ? ("0" + enc[vagy].ToString("x")) : (enc[vagy].ToString("x"));
      }
      return encStr;
    }


    /// <summary>
    /// Case-insensitive hex digit value; any other character, including the listed punctuation,
    /// maps to 0 instead of failing.
    /// </summary>
    internal static Byte GetHexDigit(char hexDig)
    {
      switch (hexDig)
      {
        case '0':
          return 0;
        case '1':
          return 1;
        case '2':
          return 2;
        case '3':
          return 3;
        case '4':
          return 4;
        case '5':
          return 5;
        case '6':
          return 6;
        case '7':
          return 7;
        case '8':
          return 8;
        case '9':
          return 9;
        case 'a':
        case 'A':
          return 10;
        case 'b':
        case 'B':
          return 11;
        case 'c':
        case 'C':
          return 12;
        case 'd':
        case 'D':
          return 13;
        case 'e':
        case 'E':
          return 14;
        case 'f':
        case 'F':
          return 15;
        case ':':
        case ';':
        case '<':
        case '=':
        case '>':
        case '?':
        case '@':
        default:
          return 0;
      }
    }


    /// <summary>
    /// Reads two characters per byte, high digit first; an odd length throws
    /// IndexOutOfRangeException on the last pair, and a wrong tag makes Decrypt throw.
    /// </summary>
    public static string DecryptString(string fromSaved)
    {
      MD5EncryptionProvider mdAkarmi = new MD5EncryptionProvider();
      string toReturn = "";
      string toDecrypt = fromSaved;
      Byte[] enc = new Byte[toDecrypt.Length / 2];

      int vagy = 0;
      for (int i = 0; i < toDecrypt.Length; i += 2)
      {
        enc[vagy++] = (Byte)(GetHexDigit(toDecrypt[i]) * 16 + GetHexDigit(toDecrypt[i + 1]));
      }

      toReturn = Encoding.ASCII.GetString(mdAkarmi.Decrypt(enc));
      return toReturn;
    }
  }
}
