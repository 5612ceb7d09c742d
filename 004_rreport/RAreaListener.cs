/*
 * Declares one callback taking an area about to be printed.
 */
namespace SELTANIA.RReport{
	public interface RAreaListener {
		void beforePrintingArea(RArea area);
	}
}
