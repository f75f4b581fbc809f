/*
 * An object that checks itself: Validate throws when it is invalid, IsValid answers.
 */
namespace Velvetro.Framework.Validation;

public interface IValidatableEntity
{
    void Validate();

    bool IsValid();
}
