namespace DOE
{
	public interface DOEDataTranslator
	{
		void Translate(DOEDataProcessor p);
	}
}
