/*
 * Collects extended key usage OIDs and a critical flag, then turns them into an
 * ExtendedKeyUsageModel.
 */
using DORTELOR.NET.ZALLELIA.Models;

namespace DORTELOR.NET.ZALLELIA.Builders.Other;

/// <summary>
/// Конструктор расширения Extended Key Usage
/// </summary>
public sealed class ExtendedKeyUsageBuilder
{
    private bool _critical;
    private List<string> _oids;

    /// <summary>
    /// Задать признак критического расширения
    /// </summary>
    public ExtendedKeyUsageBuilder SetCritical(bool crit)
    {
        _critical = crit;

        return this;
    }

    /// <summary>
    /// Добавить ключ использования
    /// </summary>
    public ExtendedKeyUsageBuilder AddOid(string oid)
    {
        // The list is created on the first call. Duplicate and null OIDs are added as given.
        _oids ??= new();
        _oids.Add(oid);

        return this;
    }

    /// <summary>
    /// Сформировать расширение
    /// </summary>
    public ExtendedKeyUsageModel Build()
    {
        // Before any AddOid call the list is still null when this check runs, so Build depends on
        // the helper for that case.
        ThrowHelper.ThrowIfCollectionIsEmpty(_oids);

        return new(_critical, _oids);
    }
}
