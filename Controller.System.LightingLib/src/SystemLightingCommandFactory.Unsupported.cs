using Common.Configurator;
using Contract.Common;

namespace Controller.System.LightingLib
{
	/// <summary>
	/// The verbs system lighting has no command for: the controller only reads and updates the
	/// setting, so creating and deleting it are refused, as the other system features' factories do.
	/// </summary>
	public partial class SystemLightingCommandFactory
	{
		public IConfiguratorCommand<TFeature, TResult> PostCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			throw new global::System.NotSupportedException();
		}

		public IConfiguratorCommand<TFeature, TResult> DeleteCommand<TFeature, TResult, TParam>(TParam parameter) where TFeature : IFeature
		{
			throw new global::System.NotSupportedException();
		}
	}
}
