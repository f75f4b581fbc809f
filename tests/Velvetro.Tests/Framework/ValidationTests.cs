/*
 * Checks the validation attributes on a sample entity whose default values satisfy every rule.
 * Each entry in breakers breaks exactly one rule, so a failing case names only that property.
 * IsValid returns a bool, while Validate throws a ValidationException that wraps an
 * ArgumentException carrying the property name. The remaining tests cover nested entities and the
 * AllwaysValid exemption.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Validation;

using Xunit;

namespace Velvetro.Tests.Framework;

public class ValidationTests
{
    public class Sample : Entity<Sample>
    {
        [IsPositive] public decimal Positive { get; set; } = 1;
        [NotNegative] public decimal NotNegative { get; set; }
        [IsZero] public int Zero { get; set; }
        [NotEmpty] public List<string> Items { get; set; } = new() { "x" };
        [IsXml] public string Xml { get; set; } = "<a/>";
        [RequiredDate] public DateTime Date { get; set; } = new(2024, 1, 1);
        [InPast] public DateTime Past { get; set; } = new(2024, 1, 1);
        /// <summary>
        /// 12 June 2024 is a Wednesday; its breaker moves the date to Saturday the 15th.
        /// </summary>
        [Workday] public DateTime Workday { get; set; } = new(2024, 6, 12, 12, 0, 0, DateTimeKind.Utc);
        [IsValidBankAccount] public string BankAccount { get; set; } = "160-12345-95";
        [IsValidPersonalIdentifier] public string Jmbg { get; set; } = "0101990710008";
        /// <summary>
        /// Null by default, which the validator accepts, as every case of
        /// Each_rule_rejects_its_bad_value shows.
        /// </summary>
        public Sample Child { get; set; }

        public override object Clone() => new Sample().Apply(this);
        public override bool Equals(Sample other) => other != null && BaseEqual(other);
    }

    [AllwaysValid]
    public class Exempt : Sample
    {
    }

    /// <summary>
    /// Each action sets one property to a value that only its own attribute rejects: zero for
    /// IsPositive, one cent below zero, DateTime.MinValue as a missing date, and two days ahead for
    /// InPast.
    /// </summary>
    private static readonly Dictionary<string, Action<Sample>> breakers = new()
    {
        [nameof(Sample.Positive)] = s => s.Positive = 0,
        [nameof(Sample.NotNegative)] = s => s.NotNegative = -0.01m,
        [nameof(Sample.Zero)] = s => s.Zero = 5,
        [nameof(Sample.Items)] = s => s.Items.Clear(),
        [nameof(Sample.Xml)] = s => s.Xml = "not xml",
        [nameof(Sample.Date)] = s => s.Date = DateTime.MinValue,
        [nameof(Sample.Past)] = s => s.Past = DateTime.Now.AddDays(2),
        [nameof(Sample.Workday)] = s => s.Workday = new DateTime(2024, 6, 15, 12, 0, 0, DateTimeKind.Utc),
        [nameof(Sample.BankAccount)] = s => s.BankAccount = "160-12345-96",
        [nameof(Sample.Jmbg)] = s => s.Jmbg = "0101990710007",
    };

    /// <summary>
    /// One theory case per key, so adding a breaker adds a case.
    /// </summary>
    public static TheoryData<string> Rules => new(breakers.Keys);

    [Fact]
    public void Valid_entity_passes()
    {
        var sample = new Sample { Child = new Sample() };

        Assert.True(sample.IsValid());
        sample.Validate();
    }

    [Theory]
    [MemberData(nameof(Rules))]
    public void Each_rule_rejects_its_bad_value(string property)
    {
        var sample = new Sample();
        breakers[property](sample);

        Assert.False(sample.IsValid());
        var exception = Assert.Throws<ValidationException>(sample.Validate);
        // Only one rule is broken, so the inner ParamName must be exactly that property's name.
        Assert.Equal(property, Assert.IsType<ArgumentException>(exception.InnerException).ParamName);
    }

    [Fact]
    public void Invalid_child_makes_parent_invalid()
    {
        // The child's Zero of 1 breaks only the child, so the failure can only come from
        // validating the nested entity.
        var sample = new Sample { Child = new Sample { Zero = 1 } };

        Assert.False(LightEntityValidator.Current.IsValid(sample));
        Assert.Throws<ValidationException>(() => LightEntityValidator.Current.Validate(sample));
    }

    [Fact]
    public void AllwaysValid_class_passes_despite_failures()
    {
        // A Zero of 1 fails a plain Sample but passes on a class marked AllwaysValid.
        var exempt = new Exempt { Zero = 1 };

        Assert.True(exempt.IsValid());
        exempt.Validate();
    }
}
