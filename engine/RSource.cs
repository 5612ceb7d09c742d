using System;

namespace SELTANIA.RReport
{
    /// <summary>
    /// Fuente de datos para informes
    /// </summary>
    public interface RSource
    {
        /// <summary>
        /// Returns the value of the named field in the current record.
        /// </summary>
        Object rsource_getData(String FieldName);

        /// <summary>
        /// Coje registro siguiente
        /// </summary>
        /// <returns>true si hay mass registros y en este caso se coje registro siguiente. Retorna falso si no hay mas registros</returns>
        bool rsource_nextRecord();

        /// <summary>
        /// Comienzo de coger datos de datasource
        /// </summary>
        /// <returns>true si es correcto</returns>
        bool rsource_start();

        /// <summary>
        /// Fin de coger datos del datasource
        /// </summary>
        void rsource_end();

        /// <summary>
        /// Fuente que se liga con la nuestra
        /// </summary>
        RSource getLinkSource();

        /// <summary>
        /// Sets the source returned by getLinkSource.
        /// </summary>
        void setLinkSource(RSource l);

        /// <summary>
        /// Campos de los que se saca el valor para la seleccion del enlace
        /// </summary>
        String[] getFromFields();

        /// <summary>
        /// Fields on the linked side that pair with getFromFields.
        /// </summary>
        String[] getToFields();

        void setFromFields(String[] s);

        void setToFields(String[] s);

        /// <summary>
        /// Parameter names and values are both passed as strings.
        /// </summary>
        void  setParameter(String param, String value);

        void rsource_finalize();


    }
}
