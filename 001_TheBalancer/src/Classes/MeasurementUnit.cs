namespace TheBalancer.Classes
{
	/* Description: Used to Distinguished the measurement used on each feature
     * Purpose: this helps in terms to get the proper computation of meals and items
     * Note: it is the responsability of the backend programmer to change these accordingly
     * when he does a change in the database*/
    public enum MeasurementUnit
	{
		gram = 0,
		ounce = 1,
		serving = 2,
	}
}
