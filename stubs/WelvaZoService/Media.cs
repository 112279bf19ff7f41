// Replacement for the WelvaZo platform server, which can't be had here: generates the files the
// data names (placeholder PNG images, small PDF documents) since no real artwork or documents exist.
using System.IO.Compression;
using System.Text;

namespace WelvaZoService;

public static class Media
{
    /// <summary>A plain single-colour PNG; the colour is derived from the name so images differ.</summary>
    public static byte[] PlaceholderPng(string name, int width = 64, int height = 64)
    {
        var hash = (uint)name.Aggregate(17, (h, c) => unchecked(h * 31 + c));
        byte r = (byte)(160 + hash % 80), g = (byte)(160 + (hash >> 8) % 80), b = (byte)(160 + (hash >> 16) % 80);
        var raw = new byte[height * (1 + width * 3)];
        for (var y = 0; y < height; y++)
        {
            var row = y * (1 + width * 3); // filter byte 0 (none) then RGB triples
            for (var x = 0; x < width; x++) { raw[row + 1 + x * 3] = r; raw[row + 2 + x * 3] = g; raw[row + 3 + x * 3] = b; }
        }
        using var zipped = new MemoryStream();
        using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw);

        using var png = new MemoryStream();
        png.Write([0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A]);
        var header = new byte[13];
        BigEndian(header, 0, (uint)width); BigEndian(header, 4, (uint)height);
        header[8] = 8; header[9] = 2; // 8 bit, truecolour
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", zipped.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    private static void Chunk(Stream s, string type, byte[] data)
    {
        var head = new byte[8];
        BigEndian(head, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
        s.Write(head);
        s.Write(data);
        var crc = new byte[4];
        BigEndian(crc, 0, Crc32([.. head[4..], .. data]));
        s.Write(crc);
    }

    private static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

    private static uint Crc32(byte[] data)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var d in data)
        {
            crc ^= d;
            for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }

    /// <summary>
    /// A small valid PDF: one text page with the title and lines, then one page per JPEG image.
    /// </summary>
    public static byte[] Pdf(string title, IEnumerable<string> lines, IEnumerable<byte[]>? jpegs = null)
    {
        var latin1 = Encoding.Latin1;
        var objects = new List<byte[]>();           // object n is objects[n - 1]
        int Add(byte[] body) { objects.Add(body); return objects.Count; }
        byte[] Text(string s) => latin1.GetBytes(s);
        byte[] Stream(string dict, byte[] data) => [.. Text($"<< {dict} /Length {data.Length} >>\nstream\n"), .. data, .. Text("\nendstream")];
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");

        Add(Text("<< /Type /Catalog /Pages 2 0 R >>"));
        Add([]); // page tree, filled in at the end
        var font = Add(Text("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
        var pages = new List<int>();

        var content = new StringBuilder($"BT /F1 16 Tf 50 790 Td ({Esc(title)}) Tj /F1 10 Tf 0 -26 Td 14 TL\n");
        foreach (var line in lines.Take(50)) content.Append($"({Esc(line)}) Tj T*\n");
        content.Append("ET");
        var textStream = Add(Stream("", Text(content.ToString())));
        pages.Add(Add(Text($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 {font} 0 R >> >> /Contents {textStream} 0 R >>")));

        foreach (var jpeg in jpegs ?? [])
        {
            if (JpegInfo(jpeg) is not { } info) continue;
            var (w, h, comps) = info;
            var space = comps switch { 1 => "/DeviceGray", 4 => "/DeviceCMYK", _ => "/DeviceRGB" };
            var image = Add(Stream($"/Type /XObject /Subtype /Image /Width {w} /Height {h} /ColorSpace {space} /BitsPerComponent 8 /Filter /DCTDecode", jpeg));
            var scale = Math.Min(495.0 / w, 742.0 / h);
            var (sw, sh) = (w * scale, h * scale);
            var draw = Add(Stream("", Text(FormattableString.Invariant($"q {sw:0.##} 0 0 {sh:0.##} 50 {792 - sh:0.##} cm /Im1 Do Q"))));
            pages.Add(Add(Text($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /XObject << /Im1 {image} 0 R >> >> /Contents {draw} 0 R >>")));
        }
        objects[1] = Text($"<< /Type /Pages /Kids [{string.Join(" ", pages.Select(p => $"{p} 0 R"))}] /Count {pages.Count} >>");

        using var pdf = new MemoryStream();
        pdf.Write(Text("%PDF-1.4\n%\u00E2\u00E3\u00CF\u00D3\n"));
        var offsets = new List<long>();
        for (var i = 0; i < objects.Count; i++)
        {
            offsets.Add(pdf.Position);
            pdf.Write(Text($"{i + 1} 0 obj\n"));
            pdf.Write(objects[i]);
            pdf.Write(Text("\nendobj\n"));
        }
        var xref = pdf.Position;
        var table = new StringBuilder($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) table.Append($"{o:D10} 00000 n \n");
        table.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        pdf.Write(Text(table.ToString()));
        return pdf.ToArray();
    }

    /// <summary>Width, height and colour components from a JPEG's start-of-frame marker.</summary>
    public static (int Width, int Height, int Components)? JpegInfo(byte[] d)
    {
        if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return null;
        var i = 2;
        while (i + 9 < d.Length)
        {
            if (d[i] != 0xFF) { i++; continue; }
            var marker = d[i + 1];
            if (marker is 0xD8 or 0x01 or (>= 0xD0 and <= 0xD7) or 0xFF) { i++; continue; }
            var length = (d[i + 2] << 8) | d[i + 3];
            if (marker is >= 0xC0 and <= 0xCF and not 0xC4 and not 0xC8 and not 0xCC)
                return ((d[i + 7] << 8) | d[i + 8], (d[i + 5] << 8) | d[i + 6], d[i + 9]);
            i += 2 + length;
        }
        return null;
    }

    public static bool LooksLike(string? mimeType, byte[]? data) => data is { Length: > 4 } && mimeType?.ToLowerInvariant() switch
    {
        "image/jpeg" or "image/jpg" => data[0] == 0xFF && data[1] == 0xD8,
        "image/png" => data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47,
        "application/pdf" => data[0] == '%' && data[1] == 'P' && data[2] == 'D' && data[3] == 'F',
        _ => false,
    };
}
