// Stand-in for MimeDetective's content inspector: matches the definitions' byte signatures against
// the content and returns the definitions that match, longest signature first.
using System.Collections.Immutable;
using MimeDetective.Storage;

namespace MimeDetective;

public sealed class DefinitionMatch
{
    public DefinitionMatch(Definition definition) => Definition = definition;

    public Definition Definition { get; }
}

public interface IContentInspector
{
    ImmutableArray<DefinitionMatch> Inspect(byte[] content);
}

public sealed class ContentInspectorBuilder
{
    public IEnumerable<Definition> Definitions { get; set; } = [];

    /// <summary>Checks the definitions in parallel; the result is the same either way.</summary>
    public bool Parallel { get; set; }

    public IContentInspector Build() => new ContentInspector([.. Definitions], Parallel);
}

internal sealed class ContentInspector : IContentInspector
{
    private readonly ImmutableArray<Definition> _definitions;
    private readonly bool _parallel;

    public ContentInspector(ImmutableArray<Definition> definitions, bool parallel)
    {
        _definitions = definitions;
        _parallel = parallel;
    }

    public ImmutableArray<DefinitionMatch> Inspect(byte[] content)
    {
        ArgumentNullException.ThrowIfNull(content);

        IEnumerable<Definition> definitions = _parallel
            ? _definitions.AsParallel().AsOrdered().Where(d => d.Signature.Matches(content)).ToArray()
            : _definitions.Where(d => d.Signature.Matches(content));

        return [.. definitions
            .OrderByDescending(d => d.Signature.Bytes.Length)
            .Select(d => new DefinitionMatch(d))];
    }
}
