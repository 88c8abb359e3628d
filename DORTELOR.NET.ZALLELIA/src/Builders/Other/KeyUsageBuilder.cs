/*
 * Accumulates KeyUsage values and a critical flag and turns them into a KeyUsageModel.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Models;

namespace DORTELOR.NET.ZALLELIA.Builders.Other;

/// <summary>
/// Конструктор расширения Key Usage
/// </summary>
public sealed class KeyUsageBuilder
{
    private bool _critical;
    private List<KeyUsage> _keyUsageValues;

    /// <summary>
    /// Задать признак критического расширения
    /// </summary>
    public KeyUsageBuilder SetCritical(bool crit)
    {
        _critical = crit;

        return this;
    }

    /// <summary>
    /// Добавить ключ использования
    /// </summary>
    public KeyUsageBuilder AddKeyUsage(KeyUsage usage)
    {
        // The list is created on the first call. Adding the same KeyUsage twice stores it twice,
        // because nothing merges duplicates.
        _keyUsageValues ??= new();
        _keyUsageValues.Add(usage);

        return this;
    }

    /// <summary>
    /// Сформировать расширение
    /// </summary>
    public KeyUsageModel Build()
    {
        // Without any AddKeyUsage call the list is still null when this check runs, so Build
        // depends on the helper for that case.
        ThrowHelper.ThrowIfCollectionIsEmpty(_keyUsageValues);

        return new(_critical, _keyUsageValues);
    }
 }
