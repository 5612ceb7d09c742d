/*
 * Callback contract: implementers receive the page and object instance passed to objectClicked.
 */
namespace SELTANIA.RReport
{
    public interface RObjectListener
	{
        void objectClicked(RPage page, RObjectInstance oInstance);
	}
}
