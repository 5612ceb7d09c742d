/*
 * Declares a data source read record by record, with field access by name, parameters, and a link
 * to another source through field lists.
 */
namespace SELTANIA.RReport{
public interface RSource {
	object rsource_getData(string FieldName);
	bool rsource_nextRecord();
	bool rsource_start();
	void rsource_end();
	RSource getLinkSource();
	void setLinkSource(RSource l);
	string[] getFromFields();
	string[] getToFields();
	void setFromFields(string[] s);
	void setToFields(string[] s);
	void setParameter(string param,string value);
	void rsource_finalize();
	}
}
