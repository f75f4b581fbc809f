/*
 * Holds one tax exemption reason: a legal citation (law, article and an optional paragraph, point
 * and subpoint), its text, an optional free-form note, a validity window and a tax category. Each
 * setter stores a new value and calls OnPropertyChanged only when it differs from the current one,
 * so assigning the same value again triggers nothing. Clone copies all twelve properties and then
 * calls Apply on the copy. Equals compares the same twelve properties and also requires BaseEqual.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Domain;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;

namespace Velvetro.Atlas.TaxExemptionReasons;

public class TaxExemptionReason : Entity<TaxExemptionReason>
{
    private DateTime activeFrom;

    private DateTime? activeTo;

    private PredefinedTaxCategory category;

    private string freeFormNote;

    private string paragraph;
    private string point;

    private int reasonId;

    private string subpoint;

    public TaxExemptionReason() {}

    [IsPositive]
    public int ReasonId
    {
        get => reasonId;
        set
        {
            if (reasonId == value) return;
            reasonId = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Required with AllowEmptyStrings false rejects null, empty and whitespace-only text, and the
    /// same rule holds for Law, Article and Text.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string Key
    {
        get => key;
        set
        {
            if (key == value) return;
            key = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Law
    {
        get => law;
        set
        {
            if (law == value) return;
            law = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Article
    {
        get => article;
        set
        {
            if (article == value) return;
            article = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Paragraph, Point and Subpoint carry no validation attribute, so any of them may be null for
    /// a citation that stops at the article.
    /// </summary>
    public string Paragraph
    {
        get => paragraph;
        set
        {
            if (paragraph == value) return;
            paragraph = value;
            OnPropertyChanged();
        }
    }

    public string Point
    {
        get => point;
        set
        {
            if (point == value) return;
            point = value;
            OnPropertyChanged();
        }
    }

    public string Subpoint
    {
        get => subpoint;
        set
        {
            if (subpoint == value) return;
            subpoint = value;
            OnPropertyChanged();
        }
    }

    [Required(AllowEmptyStrings = false)]
    public string Text
    {
        get => text;
        set
        {
            if (text == value) return;
            text = value;
            OnPropertyChanged();
        }
    }

    public string FreeFormNote
    {
        get => freeFormNote;
        set
        {
            if (freeFormNote == value) return;
            freeFormNote = value;
            OnPropertyChanged();
        }
    }

    public DateTime ActiveFrom
    {
        get => activeFrom;
        set
        {
            if (activeFrom == value) return;
            activeFrom = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// A null ActiveTo leaves the reason without an end date. The lifted nullable comparison in the
    /// setter treats null and null as equal, so clearing an already empty value calls nothing.
    /// </summary>
    public DateTime? ActiveTo
    {
        get => activeTo;
        set
        {
            if (activeTo == value) return;
            activeTo = value;
            OnPropertyChanged();
        }
    }

    [IsPositive]
    public PredefinedTaxCategory Category
    {
        get => category;
        set
        {
            if (category == value) return;
            category = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Copies every property through the setters, so the new instance calls OnPropertyChanged for
    /// each value that differs from its default, then passes the copy to Apply with this instance.
    /// </summary>
    public override object Clone()
    {
        return new TaxExemptionReason
        {
            ActiveFrom = ActiveFrom,
            ActiveTo = ActiveTo,
            Article = Article,
            Category = Category,
            FreeFormNote = FreeFormNote,
            Key = Key,
            Law = Law,
            Paragraph = Paragraph,
            Point = Point,
            ReasonId = ReasonId,
            Subpoint = Subpoint,
            Text = Text
        }.Apply(this);
    }

    /// <summary>
    /// Strings are compared with ==, which is ordinal and case-sensitive, so "Art. 24" and "art.
    /// 24" make two reasons unequal; null equals only null.
    /// </summary>
    public override bool Equals(TaxExemptionReason other)
    {
        return other != null &&
               BaseEqual(other) &&
               ActiveFrom == other.ActiveFrom &&
               ActiveTo == other.ActiveTo &&
               Article == other.Article &&
               Category == other.Category &&
               FreeFormNote == other.FreeFormNote &&
               Key == other.Key &&
               Law == other.Law &&
               Paragraph == other.Paragraph &&
               Point == other.Point &&
               ReasonId == other.ReasonId &&
               Subpoint == other.Subpoint &&
               Text == other.Text;
    }

    private string article;

    private string key;
    private string law;

    private string text;
}
