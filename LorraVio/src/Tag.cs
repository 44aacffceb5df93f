/*
 * Declares Tag, a public class with no members.
 */
namespace LorraVio {
	public class Tag {
	}
}
