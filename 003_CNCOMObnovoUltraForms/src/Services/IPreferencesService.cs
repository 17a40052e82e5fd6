/*
 * Hands out the preferences store kept for a given type.
 */
using System;

namespace CN.COM.Obnovo.UltraForms.Services
{
    public interface IPreferencesService
    {
        PreferencesStore GetPreferencesStore(Type type);
    }
}
