/*
 * Declares one callback, RFieldChanged, passing an object and a string name.
 */
using System;

namespace SELTANIA.RReportVB
{
    interface RFieldListener
    {
        void RFieldChanged(Object o, string name);
    }
}
