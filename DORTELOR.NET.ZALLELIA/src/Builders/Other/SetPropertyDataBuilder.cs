/*
 * Collects the interface language, profile, silent flag and code page into a SetPropertyData. No
 * value is validated.
 */
using DORTELOR.NET.ZALLELIA.Enums;
using DORTELOR.NET.ZALLELIA.Operations;

namespace DORTELOR.NET.ZALLELIA.Builders.Other;

/// <summary>
/// Построитель класса <see cref="SetPropertyData"/>
/// </summary>
public sealed class SetPropertyDataBuilder
{
    /// <summary>
    /// Unset enum fields keep their default value of 0 and an unset CodePage stays null. Build
    /// passes these defaults on as they are.
    /// </summary>
    private Language Language;
    private Profile Profile;
    private bool Silent;
    private string CodePage;

    /// <summary>
    /// Задать значение Language
    /// </summary>
    public SetPropertyDataBuilder SetLanguage(Language language)
    {
        Language = language;
        return this;
    }

    /// <summary>
    /// Задать значение Profile
    /// </summary>
    public SetPropertyDataBuilder SetProfile(Profile profile)
    {
        Profile = profile;
        return this;
    }

    /// <summary>
    /// Задать признак Silent
    /// </summary>
    public SetPropertyDataBuilder SetSilent(bool silent)
    {
        Silent = silent;
        return this;
    }

    /// <summary>
    /// Задать код страницы символов в виде строки
    /// </summary>
    public SetPropertyDataBuilder SetCodePage(string codePage)
    {
        // The code page is kept as a string and is not parsed or checked, so any text, including
        // an empty string, reaches SetPropertyData.
        CodePage = codePage;
        return this;
    }

    /// <summary>
    /// Сформировать <see cref="SetPropertyData"/>
    /// </summary>
    public SetPropertyData Build()
    {
        // Language is copied into GuiLanguage while the other fields keep their names. Build never
        // resets the builder, so each call returns a new object with the current values.
        return new()
        {
            GuiLanguage = Language,
            Profile = Profile,
            CodePage = CodePage,
            Silent = Silent
        };
    }
}
