/*
 * A concrete thread-safe list of text block groups, built with a logger and reporting its name as
 * GlobalTextBlockList.
 */
using Common.Internal;
using Contract.MappingsLib;

namespace Common.TextBlockHandlerLib
{
    public class GlobalTextBlockList : ThreadSafeList<TextBlockGroup>
    {
        public GlobalTextBlockList(ITextLogger logger) : base(logger)
        {
        }

        protected override string Name => "GlobalTextBlockList";
    }
}
