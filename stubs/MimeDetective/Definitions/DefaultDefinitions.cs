// Stand-in for MimeDetective's DefaultDefinitions: the PDF and JPEG signatures the app asks for.
using System.Collections.Immutable;
using MimeDetective.Storage;

namespace MimeDetective.Definitions;

public static class DefaultDefinitions
{
    public static class FileTypes
    {
        public static class Documents
        {
            /// <summary>PDF files start with "%PDF".</summary>
            public static ImmutableArray<Definition> PDF() =>
            [
                new Definition(new FileType("application/pdf", "pdf"), new Signature(0, "%PDF"u8.ToArray())),
            ];
        }

        public static class Images
        {
            /// <summary>JPEG files start with FF D8 FF.</summary>
            public static ImmutableArray<Definition> JPEG() =>
            [
                new Definition(new FileType("image/jpeg", "jpg", "jpeg", "jpe", "jfif"), new Signature(0, 0xFF, 0xD8, 0xFF)),
            ];
        }
    }
}
