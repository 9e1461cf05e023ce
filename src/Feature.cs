using System.Linq;
using System.Xml.Serialization;

namespace myChristmas
{
	/// <summary>
	/// Determines which feature from the main menu screen is selected
	/// </summary>
    public enum Feature
    {
		/// <summary>
		/// About feature selected
		/// </summary>	
		About = 0,
		/// <summary>
		/// Clock feature selected
		/// </summary>
		Clock = 1,
		/// <summary>
		/// Fireplace feature selected
		/// </summary>
		Fireplace = 2,
		/// <summary>
		/// Tree feature selected
		/// </summary>
		Tree = 3,
		/// <summary>
		/// Music feature selected
		/// </summary>
		Music = 4,
		/// <summary>
		/// Front door feature selected
		/// </summary>
        Door = 5,
		/// <summary>
		/// LIVE feature selected
		/// </summary>
		LIVE = 6,
		/// <summary>
		/// None of the features selected
		/// </summary>
        None = 7,
    }
}
