#pragma warning disable 1591

namespace Branevel.Mobile {
	
	
	public partial class Resource {
		
		public class Xml {
			
			// aapt resource value: 0x7f130000
			public const int image_share_filepaths = 2131951616;
			
			// aapt resource value: 0x7f130001
			public const int microsoft_maui_essentials_fileprovider_file_paths = 2131951617;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
		
		public partial class Styleable {
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
