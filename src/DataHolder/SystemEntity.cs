/*
 * Two server flags mapped by JsonMapper in APICommonDataHolder.InitSystemWithJson; both start
 * false.
 */
using LitJson;
using DataHolder;

namespace DataHolder
{
	public class SystemEntity
	{
		public bool pending_flag;
		public bool force_update_flag;

		public SystemEntity ()
		{
            ;
		}
	}
}
