/*
 * Refreshes Android resource ID values when the nested Style class first initializes.
 */
namespace MelvoVik.Client
{
	public partial class Resource {
        
        public partial class Style {
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            /// <summary>
            /// The private constructor blocks creating instances.
            /// </summary>
            private Style() {
            }
        }
    }
}
