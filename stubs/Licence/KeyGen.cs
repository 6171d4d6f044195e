// Stand-in for the licence check Elnovik.Key.KeyGen: it refuses every key. No key exists for it,
// so the program always stays unregistered and its trial (Elnovik.Evaluation) stays in force.
namespace Elnovik.Key
{
	public class KeyGen
	{
		/// <summary>
		/// The number the real keys were made with; a stand-in that accepts none needs it not.
		/// </summary>
		public KeyGen(int seed)
		{
		}

		/// <summary>
		/// Always false: no key is valid.
		/// </summary>
		public bool ValidateKey(string key)
		{
			return false;
		}
	}
}
