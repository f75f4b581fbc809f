/*
 * Checks any object: Validate throws when it is invalid, IsValid answers.
 */
namespace Velvetro.Framework.Validation;

public interface IEntityValidator
{
    void Validate<T>(T entity);

    bool IsValid<T>(T entity);
}
