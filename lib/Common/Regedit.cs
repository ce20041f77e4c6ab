using System;
using Microsoft.Win32;

namespace Common
{
    public enum Hive
    {
        HKCU
    }

    public interface IRegedit
    {
        /// <summary>
        /// Opens the key for writing, creating it when it is not there yet.
        /// </summary>
        IRegeditSession OpenSession();

        /// <summary>
        /// Opens the key for reading; a key not there yet answers each default.
        /// </summary>
        IRegeditSession OpenReadonlySession();
    }

    public interface IRegeditSession : IDisposable
    {
        T GetValue<T>(string name, T defaultValue);

        void SetValue<T>(string name, T value);
    }

    /// <summary>
    /// One key of the real registry (under Mono it is kept in ~/.mono/registry).
    /// </summary>
    public class Regedit : IRegedit
    {
        private readonly RegistryKey _root;
        private readonly string _path;

        public Regedit(Hive hive, string path)
        {
            _root = Registry.CurrentUser;
            _path = path;
        }

        public IRegeditSession OpenSession()
        {
            return new Session(_root.CreateSubKey(_path));
        }

        public IRegeditSession OpenReadonlySession()
        {
            return new Session(_root.OpenSubKey(_path, false));
        }

        private class Session : IRegeditSession
        {
            private readonly RegistryKey _key;

            public Session(RegistryKey key)
            {
                _key = key;
            }

            public T GetValue<T>(string name, T defaultValue)
            {
                var value = _key?.GetValue(name);
                return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
            }

            public void SetValue<T>(string name, T value)
            {
                _key.SetValue(name, value);
            }

            public void Dispose()
            {
                _key?.Dispose();
            }
        }
    }
}
