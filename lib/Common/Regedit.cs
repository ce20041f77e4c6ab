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
            _root = Registry.CurrentUser; // HKCU, the only hive there is
            _path = path;
        }

        public IRegeditSession OpenSession()
        {
            _root.CreateSubKey(_path).Dispose();
            return new Session(_root, _path, true);
        }

        public IRegeditSession OpenReadonlySession()
        {
            return new Session(_root, _path, false);
        }

        /// <summary>
        /// Mono's registry forgets the values of every open handle on a key once one handle on it
        /// is closed, so each call opens and closes a handle of its own.
        /// </summary>
        private class Session : IRegeditSession
        {
            private readonly RegistryKey _root;
            private readonly string _path;
            private readonly bool _writable;

            public Session(RegistryKey root, string path, bool writable)
            {
                _root = root;
                _path = path;
                _writable = writable;
            }

            public T GetValue<T>(string name, T defaultValue)
            {
                using (var key = _root.OpenSubKey(_path, false))
                {
                    var value = key?.GetValue(name);
                    return value == null ? defaultValue : (T)Convert.ChangeType(value, typeof(T));
                }
            }

            public void SetValue<T>(string name, T value)
            {
                using (var key = _root.OpenSubKey(_path, _writable))
                {
                    key.SetValue(name, value);
                }
            }

            public void Dispose()
            {
            }
        }
    }
}
