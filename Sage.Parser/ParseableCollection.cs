using System.Collections.ObjectModel;

namespace Sage.Parser
{
    /// <summary>
    /// The parseable members found on one object, in the order they were added.
    /// </summary>
    public class ParseableCollection : Collection<ParseableBaseObj>
    {
    }
}
