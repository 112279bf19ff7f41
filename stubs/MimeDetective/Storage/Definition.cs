// Stand-in for MimeDetective's storage types: a Definition pairs a file type with the byte
// signature that marks it.
using System.Collections.Immutable;

namespace MimeDetective.Storage;

public sealed class FileType
{
    public FileType(string mimeType, params string[] extensions)
    {
        MimeType = mimeType;
        Extensions = [.. extensions];
    }

    public string? MimeType { get; }

    public ImmutableArray<string> Extensions { get; }
}

/// <summary>Bytes expected at a fixed offset from the start of the content.</summary>
public sealed class Signature
{
    public Signature(int offset, params byte[] bytes)
    {
        Offset = offset;
        Bytes = [.. bytes];
    }

    public int Offset { get; }

    public ImmutableArray<byte> Bytes { get; }

    public bool Matches(ReadOnlySpan<byte> content) =>
        content.Length >= Offset + Bytes.Length
        && content.Slice(Offset, Bytes.Length).SequenceEqual(Bytes.AsSpan());
}

public sealed class Definition
{
    public Definition(FileType file, Signature signature)
    {
        File = file;
        Signature = signature;
    }

    public FileType File { get; }

    public Signature Signature { get; }
}
