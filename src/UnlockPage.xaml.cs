/*
 * Re-enables Windows features for the current user by writing 0 over policy values in the
 * HKEY_CURRENT_USER registry hive, one button handler per feature. Each handler opens its policy
 * key for writing, sets one DWORD to 0, closes the key and reports the outcome in a message box.
 * When the window loads, an optional config.json can make it stay on top and replace its title
 * with a random name made once per window instance.
 */
using System;
using Microsoft.Win32;
using System.Security.Policy;
using System.Windows;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Media;

namespace VirusUnlocker
{
    public partial class Unlock : Window
    {
        /// <summary>
        /// Built once per window instance, before the constructor body runs, so the title stays the
        /// same for the window's lifetime; it is only shown if config.json asks for it.
        /// </summary>
        string randomName = GenerateRandomName(10);

        public Unlock()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The handlers below share one pattern and differ only in key path and value name, so a
        /// change to one usually applies to all seven.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) //Диспетчер
        {
            try
            {
                // The second argument opens the key for writing. OpenSubKey returns null rather
                // than creating the key when the path does not exist.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\System", true);
                if (key != null)
                {
                    key.SetValue("DisableTaskMgr", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                // Reached whether or not the key existed, so a missing key still yields the
                // success message with nothing written.
                MessageBox.Show("Успех!", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // Catches any failure while opening or writing the key, such as denied access, and
                // shows only a generic failure text.
                MessageBox.Show("Провал", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e) //Редактор реестра
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\System", true);
                if (key != null)
                {
                    key.SetValue("DisableRegistryTools", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                MessageBox.Show("Успех!", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Провал", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Button_Click_2(object sender, RoutedEventArgs e) //Командная строка
        {
            try
            {
                // This value lives under Software\Policies rather than the CurrentVersion\Policies
                // branch used by most other handlers.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Policies\\Microsoft\\Windows\\System", true);
                if (key != null)
                {
                    key.SetValue("DisableCMD", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                MessageBox.Show("Успех!", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Провал", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Button_Click_3(object sender, RoutedEventArgs e) //Win + R
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer", true);
                if (key != null)
                {
                    key.SetValue("NoRun", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                MessageBox.Show("Успех!", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Провал", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void Button_Click_4(object sender, RoutedEventArgs e) //Обои
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\ActiveDesktop", true);
                if (key != null)
                {
                    key.SetValue("NoChangingWallPaper", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                MessageBox.Show("Успех!", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Провал", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Button_Click_5(object sender, RoutedEventArgs e) //Старт
        {
            try
            {
                // Same Explorer key as the Win + R handler, but a different value name.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer", true);
                if (key != null)
                {
                    key.SetValue("StartMenuLogOff", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                MessageBox.Show("Успех!", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Провал", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Button_Click_6(object sender, RoutedEventArgs e) // MMC
        {
            try
            {
                // Only this value is reset; other values under the MMC key are left as they are.
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Policies\\Microsoft\\MMC", true);
                if (key != null)
                {
                    key.SetValue("RestrictToPermittedSnapins", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                MessageBox.Show("Успех!", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Провал", "VirusUnlocker", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Builds a string of the given length from a 62-character alphanumeric alphabet. A length
        /// of 0 gives an empty string.
        /// </summary>
        private static string GenerateRandomName(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

            var res = new System.Text.StringBuilder();
            Random rnd = new Random();
            
            for (int i = 0; i < length; i++)
            {
                // Next(62) yields 0 to 61, so index 0 picks 'A' and index 61 picks '9'.
                int index = rnd.Next(chars.Length);
                res.Append(chars[index]);
            }
            
            return res.ToString();
        }

        /// <summary>
        /// Applies optional settings after the window is shown. A missing file leaves the defaults
        /// in place.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A relative path, so it resolves against the process's current working directory, not
            // necessarily the executable's folder.
            string path = "config.json";

            if (File.Exists(path))
            {
                try
                {
                    string json = File.ReadAllText(path);

                    // With no type given, an object yields a JObject accessed dynamically. Empty
                    // or whitespace-only text gives null, which the next check skips.
                    dynamic data = JsonConvert.DeserializeObject(json);

                    if (data != null)
                    {
                        // A missing topMost property reads as null, and the comparison is then
                        // false. The flag can only turn Topmost on, never off.
                        if (data.topMost == true)
                        {
                            this.Topmost = true;
                        }

                        // The null check avoids casting a missing property. A value that cannot
                        // become a bool, such as a string, throws and lands in the catch below.
                        if (data.random != null && (bool)data.random)
                        {
                            this.Title = randomName;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Malformed JSON, failed reads and failed conversions all end here. Any
                    // setting already applied before the error stays in effect.
                    MessageBox.Show("Ошибка при чтении файла config.json: " + ex.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}
