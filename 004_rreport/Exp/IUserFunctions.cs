namespace SELTANIA.RReport.Exp
{
	/// <summary>
	/// Interface for implementing user defined functions
	/// </summary>
	public interface IUserFunctions{
        /// <summary>
        /// Execute a function
        /// </summary>
        /// <param name="functionName">name of function</param>
        /// <param name="parameters">parameters</param>
        /// <returns></returns>
        object executeFunction(string functionName,object[] parameters);
    }
}
