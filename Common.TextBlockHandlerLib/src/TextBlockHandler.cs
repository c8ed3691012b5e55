/*
 * Keeps registered text block groups in the shared list, and when the callback raises a text block
 * event, finds the group whose Id equals the event's Guid and passes its text to the send
 * implementation.
 */
using Common.DeviceCallbacks;
using Common.Internal;
using System;
using Contract.MappingsLib;

namespace Common.TextBlockHandlerLib
{
    public interface ITextBlockEventImpl
    {
        void SendText(string text);
    }

    public class TextBlockHandler : IRegisterTextBlockGroup
    {
        private readonly ITextLogger _logger;
        private readonly ITextBlockCallback _textBlockCallback;
        private readonly ITextBlockEventImpl _textBlockImpl;
        private readonly ThreadSafeList<TextBlockGroup> _textBlockGroups;

        public TextBlockHandler(ITextLogger logger, ITextBlockCallback callback, GlobalTextBlockList textBlockGroups, ITextBlockEventImpl textBlockImpl)
        {
            _logger = logger;
            _textBlockCallback = callback;
            _textBlockGroups = textBlockGroups;
            _textBlockImpl = textBlockImpl;
            // Subscribing in the constructor means events that arrive before any Register call
            // find no match and are ignored.
            _textBlockCallback.TextBlockEvent += OnTextBlockEvent;
        }

        public bool Register(TextBlockGroup item)
        {
            _textBlockGroups.Add(item);
            // Returns true whatever Add does; the lookup uses the first group with a matching Id.
            return true;
        }

        private void OnTextBlockEvent(long handle, Guid guid)
        {
            try
            {
                TextBlockGroup foundId = null;
                foreach (var id in _textBlockGroups.List)
                {
                    if (id.Id.Equals(guid))
                    {
                        foundId = id;
                        _logger.Info($"OnTextBlockEvent: Text found - {foundId.Text}");
                        break;
                    }
                }

                // An unknown Guid is ignored without logging.
                if (foundId == null)
                    return;
                // Empty text is logged as an error and not sent.
                if (foundId.Text == string.Empty)
                {
                    _logger.Error($"OnTextBlockEvent: Text is empty.");
                    return;
                }

                // When no send implementation was injected, nothing is sent.
                _textBlockImpl?.SendText(foundId.Text);
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup, logging or sending stop here and do not reach the
                // code that raised the event.
                _logger.Error($"OnTextBlockEvent: {ex.Message}");
            }
        }
    }
}
