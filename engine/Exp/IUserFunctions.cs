using System;

namespace SELTANIA.RReport.Exp
{
    /// <summary>
    /// Interface para definir funciones de usuario
    /// </summary>
    public interface IUserFunctions
    {
        /// <summary>
        /// Takes the function name and its argument values and returns the function's result.
        /// </summary>
        Object executeFunction(String functionName, Object[] parameters);
    }
}
