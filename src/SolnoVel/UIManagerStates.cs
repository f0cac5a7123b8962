
/*
 * Declares an interface that requires implementers to expose a CompMode value.
 */
namespace SolnoVel
	{
	#region UIManagerStates
	public interface UIManagerStates
		{
		/// <summary>
		/// Getter only, though an implementing class may add its own setter.
		/// </summary>
		IMECompMode CompMode { get;}

		}
	#endregion
	}
