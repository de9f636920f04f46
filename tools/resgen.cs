// Build tool: writes the blank placeholder images, icons and image lists the forms read through
// ResourceManager (no image exists in the tree). Build: mcs -r:System.Drawing -r:System.Windows.Forms tools/resgen.cs
// Writes a .resources file of blank placeholder objects: resgen OUT name:kind ...
// kinds: bmp (16x16 Bitmap), icon (16x16 Icon), imagestream (ImageListStreamer of N blank 16x16 images: imagestream/N), string/TEXT
using System; using System.Drawing; using System.Resources; using System.Windows.Forms; using System.IO;
// Serialized as an ImageListStreamer: the "Data" blob Mono's reader takes ("MSFt", run-length pairs of
// a 28-byte list header and one BMP of the images laid four a row; no mask).
[Serializable] class Streamer : System.Runtime.Serialization.ISerializable {
  int n; public Streamer(int n) { this.n = n; }
  public void GetObjectData(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext c) {
    var raw = new MemoryStream(); var bw = new BinaryWriter(raw);
    bw.Write((byte)'I'); bw.Write((byte)'L'); bw.Write((ushort)0x101);
    bw.Write((ushort)n); bw.Write((ushort)n); bw.Write((ushort)4); bw.Write((ushort)16); bw.Write((ushort)16);
    bw.Write(0xFFFFFFFFu); bw.Write((ushort)0x20); for (int i = 0; i < 4; i++) bw.Write((short)-1);
    var bmp = new Bitmap(4 * 16, ((n + 3) / 4) * 16); using (var g = Graphics.FromImage(bmp)) g.Clear(Color.White);
    var bs = new MemoryStream(); bmp.Save(bs, System.Drawing.Imaging.ImageFormat.Bmp); var b = bs.ToArray();
    b[34] = b[35] = b[36] = b[37] = 0; bw.Write(b); bw.Flush();
    var data = raw.ToArray(); var enc = new MemoryStream(); enc.Write(new byte[] { 77, 83, 70, 116 }, 0, 4);
    for (int i = 0; i < data.Length; ) { int k = 1; while (k < 255 && i + k < data.Length && data[i + k] == data[i]) k++; enc.WriteByte((byte)k); enc.WriteByte(data[i]); i += k; }
    si.SetType(typeof(ImageListStreamer)); si.AddValue("Data", enc.ToArray());
  }
}
class ResGen {
  static void Main(string[] a) {
    using (var w = new ResourceWriter(a[0])) {
      for (int i = 1; i < a.Length; i++) {
        int c = a[i].LastIndexOf(':'); string name = a[i].Substring(0, c), kind = a[i].Substring(c + 1);
        if (kind == "bmp") w.AddResource(name, new Bitmap(16, 16));
        else if (kind == "icon") { var b = new Bitmap(16, 16); w.AddResource(name, Icon.FromHandle(b.GetHicon())); }
        else if (kind.StartsWith("imagestream")) {
          int n = kind.Contains("/") ? int.Parse(kind.Split('/')[1]) : 1;
          var ms = new MemoryStream(); new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, new Streamer(n));
          w.AddResourceData(name, typeof(ImageListStreamer).AssemblyQualifiedName, ms.ToArray());
        } else if (kind.StartsWith("string/")) w.AddResource(name, kind.Substring(7));
        else throw new Exception("kind " + kind);
      }
    }
  }
}
