/*
 * Accumulates general names and a critical flag and turns them into a SubjectAlternativeNameModel.
 */
using DORTELOR.NET.ZALLELIA.Models;

namespace DORTELOR.NET.ZALLELIA.Builders.Other;

/// <summary>
/// Конструктор расширения SAN
/// </summary>
public sealed class SubjectAlternativeNameBuilder
{
    private bool _critical;
    private List<GeneralNameModel> _generalNames;

    /// <summary>
    /// Задать признак критического расширения
    /// </summary>
    public SubjectAlternativeNameBuilder SetCritical(bool crit)
    {
        _critical = crit;

        return this;
    }

    /// <summary>
    /// Добавить alt name
    /// </summary>
    public SubjectAlternativeNameBuilder AddGeneralName(GeneralNameModel usage)
    {
        // The list is created on the first call, and names are appended in call order with
        // duplicates and nulls kept.
        _generalNames ??= new();
        _generalNames.Add(usage);

        return this;
    }

    /// <summary>
    /// Сформировать расширение
    /// </summary>
    public SubjectAlternativeNameModel Build()
    {
        // Without any AddGeneralName call the list is still null when this check runs, so Build
        // depends on the helper for that case.
        ThrowHelper.ThrowIfCollectionIsEmpty(_generalNames);

        return new(_critical, _generalNames);
    }
}
