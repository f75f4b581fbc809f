/*
 * Checks an entity's data annotations. Only if those pass does it ask each property whose declared
 * type implements IValidatableEntity to check itself. When the entity fails, Validate throws a
 * ValidationException with a detailed message and IsValid returns false, unless the class carries
 * AllwaysValidAttribute. Value types skip all checks. A null entity throws in Validate but returns
 * false in IsValid. Current is a shared instance for callers outside the container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Velvetro.Framework.Domain;

namespace Velvetro.Framework.Validation;

public class LightEntityValidator : IEntityValidator
{

	public void Validate<T>(T entity) {
		if (entity == null) {
			throw new InvalidOperationException("Null entity is invalid");
		}

		// Structs and other value types return here without any annotation check.
		if (!entity.GetType().GetTypeInfo().IsClass) {
			return;
		}

		var results = new List<ValidationResult>();
		var context = new ValidationContext(entity);
		// Nested objects are not visited by this call, which is why the property walk below
		// exists.
		var isValid = Validator.TryValidateObject(entity, context, results, true);

		// If entity itself is valid, check all down the tree
		if (isValid) {
			var properties = entity.GetType().GetRuntimeProperties().ToList();

			foreach (var property in properties) {
				// Only the property's declared type counts, so a property typed as object that
				// holds a validatable child is skipped.
				var implementedInterfaces = property.PropertyType.GetTypeInfo().ImplementedInterfaces;
				if (!implementedInterfaces.Contains(typeof(IValidatableEntity))) {
					continue;
				}

				// Reading an indexer without an index throws TargetParameterCountException, so
				// indexers are skipped by the catch below.
				try {
					var child = (IValidatableEntity)property.GetValue(entity);
					if (child == null) {
						continue;
					}

					child.Validate();
				}
				catch (TargetParameterCountException) {
					// Nothing to do.
				}
			}
		}
		else {
			var allowedType = typeof(AllwaysValidAttribute);
			var isAlwaysValid = entity.GetType().GetTypeInfo().IsDefined(allowedType, false);

			// The attribute is looked up with inherit false, so only the entity's own class can
			// exempt it, not a base class.
			if (isAlwaysValid) {
				return;
			}

			var id = "N/A";
			if (entity is IIdentity identity) {
				id = identity.Id.ToString();
			}

			var message = $"Validation exception. Id:{id}.type:{entity.GetType().FullName} \n" +
			              $"Value:{JsonConvert.SerializeObject(entity, Formatting.Indented)}\n";

			var count = 1;
			ArgumentException innerException = null;

			foreach (var validationResult in results) {
				var propsString = string.Join(",", validationResult.MemberNames);
				var messageString = validationResult.ErrorMessage;

                // Each failure wraps the previous one, so with two results the exception for the
                // second has the first as its InnerException, and the message lists them as (1)
                // and (2).
                innerException = new ArgumentException(messageString, propsString, innerException);
				message += $"\n ({count++}) {propsString} - {messageString}";
			}

			message += "\n";

			var exception = new ValidationException(message, innerException);
			// Type and ID are also stored in Exception.Data, so catchers can read them without
			// parsing the message.
			foreach (var (key, value) in new Dictionary<object, object> { { "Type:", entity.GetType() }, { "ID:", id } })
			{
				exception.Data.Add(key, value);
			}

			throw exception;
		}
	}

	public bool IsValid<T>(T entity) {
		if (entity == null) {
			return false;
		}

		if (!entity.GetType().GetTypeInfo().IsClass) {
			return true;
		}

		var results = new List<ValidationResult>();
		var context = new ValidationContext(entity);
		var isValid = Validator.TryValidateObject(entity, context, results, true);

		// If entity itself is valid, check all down the tree
		if (isValid) {
			var properties = entity.GetType().GetRuntimeProperties().ToList();

			foreach (var property in properties) {
				var implementedInterfaces = property.PropertyType.GetTypeInfo().ImplementedInterfaces;
				if (!implementedInterfaces.Contains(typeof(IValidatableEntity))) {
					continue;
				}

				try {
					var child = (IValidatableEntity)property.GetValue(entity);
					if (child == null) {
						continue;
					}

					// The first invalid child ends the walk with false.
					if (!child.IsValid()) {
						return false;
					}
				}
				catch (TargetParameterCountException) {
					// Nothing to do.
				}
			}

			return true;
		}

		// A failing entity counts as valid only when its own class has AllwaysValidAttribute.
		var allowedType = typeof(AllwaysValidAttribute);
		return entity.GetType().GetTypeInfo().IsDefined(allowedType, false);
	}

	public static readonly IEntityValidator Current = new LightEntityValidator();
}
