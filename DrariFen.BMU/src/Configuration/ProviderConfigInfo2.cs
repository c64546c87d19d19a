/*
 * Carries a registered provider's description plus extra data kept with it for configuration: an
 * image, a default rule id, an untyped rules object, a secure flag and XML settings. One
 * constructor copies the registration fields from an existing RegisteredProvider, and the other
 * passes each value to the base constructor.
 */
using System;
using System.Drawing;

using DrariFen.EvriMex.Providers;
using DrariFen.Utility;

namespace DrariFen.BMU.Configuration
{
	/// <summary>
	/// Summary description for ProviderConfigInfo.
	/// </summary>
	public class ProviderConfigInfo2 : RegisteredProvider
	{
		public Image Image;
		public string DefaultRuleId			= String.Empty;
		public object Rules;
		public bool Secure		= false;
		public Settings ProviderXMLSettings;

		/// <summary>
		/// Copies all twelve registration fields one by one. The extra fields keep their defaults:
		/// Image, Rules and ProviderXMLSettings are null, DefaultRuleId is empty and Secure is
		/// false until set.
		/// </summary>
		public ProviderConfigInfo2( RegisteredProvider provider )
		{
			Assembly					= provider.Assembly;
			Class						= provider.Class;
			SubscribeConfigPanelClass	= provider.SubscribeConfigPanelClass;
			PublishConfigPanelClass		= provider.PublishConfigPanelClass;
			Description					= provider.Description;
			FriendlyName				= provider.FriendlyName;
			Id							= provider.Id;
			Name						= provider.Name;
			Type						= provider.Type;
			LongDescription				= provider.LongDescription;
			AllowConfig					= provider.AllowConfig;
			IsSubscription				= provider.IsSubscription;
		}
		
		public ProviderConfigInfo2( 
		    string name, 
		    string friendlyName,
		    string description,
		    string id,
		    string type, 
		    string assembly, 
		    string className,
		    string subscribeConfigPanelClassName,
		    string publishConfigPanelClassName,
		    string longDescription,
		    bool allowConfig, 
			bool isSubscription ) : 
			base( 
		        name, 
		        friendlyName, 
		        description,
		        id,
		        type, 
		        assembly, 
		        className, 
		        subscribeConfigPanelClassName ,
		        publishConfigPanelClassName,
		        longDescription,
		        allowConfig,
				isSubscription ){}
	}
}
