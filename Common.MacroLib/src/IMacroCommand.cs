/*
 * A command object yields a typed Result and an Error text; CanExecute is checked against the
 * manager before Execute runs with a resolver.
 */
using Common.Internal;
using Contract.Common;
using Contract.MacroLib;
using Common.TextBlockHandlerLib;
using Common.ForegroundWindowHandlerLib;
using Contract.UISettingsLib;

namespace Common.MacroLib
{
    public interface IMacroCommand<out TResult> 
    {
        TResult Result { get; }
        string Error { get; set; }
        bool CanExecute(IMacroManager item);
        void Execute(IMacroResolver resolver);
    }
}
