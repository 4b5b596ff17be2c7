/*
 * XAML markup extension that looks up Text as a key in the AppResources resource set embedded in
 * this assembly, using the current culture. ContentProperty lets Text be given as the extension's
 * content.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace companion_xamarin.Helpers
{

	// You exclude the 'Extension' suffix when using in Xaml markup
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		const string ResourceId = "companion_xamarin.Resources.AppResources";

		public string Text { get; set; }

		public object ProvideValue(IServiceProvider serviceProvider)
		{
			if (Text == null)
				return null;

			var assembly  = typeof(TranslateExtension).GetTypeInfo().Assembly;
			var resmgr = new ResourceManager(ResourceId, assembly);
			// A null Text, or a key that is absent from the resources, yields null.
			var translation = resmgr.GetString(Text, CultureInfo.CurrentCulture);

			return translation;
		}
	}
}
