/*
 * Delegate type for a validation rule that checks a BusinessObject<T> against a ValidationContext
 * and returns a bool.
 */
namespace Cyledex.Word.AddIn.Model
{
	internal delegate bool ValidationRuleHandler<T>(T targetObject, ValidationContext context) where T : BusinessObject<T>;
}
