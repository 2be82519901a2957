/*
 * Removes the patch from the current user's profile. It recursively deletes the patch folder under
 * the unmanaged mods cache, then deletes two translation files under the subscribed mod's en-US
 * localization folder. Anything already missing is skipped, so a second run still ends with the
 * same message box.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace YamaKaldir
{
    // Türkçe yamayı kaldırır: DaldaDor'un kullanıcı profiline yazdığı dosyaları siler.
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            string modlar = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache", "Mods");

            string yamaKlasoru = Path.Combine(modlar, "mods_unmanaged", "9259_52");
            if (Directory.Exists(yamaKlasoru))
                Directory.Delete(yamaKlasoru, true);

            string ceviriKlasoru = Path.Combine(modlar, "mods_subscribed", "75426_64", "Localization", "en-US");
            // Only these two files are deleted; their Vanilla and Mod folders stay in place.
            foreach (var dosya in new[] { Path.Combine(ceviriKlasoru, "Vanilla", "en-US.json"), Path.Combine(ceviriKlasoru, "Mod", "I18NEverywhere.json") })
            {
                if (File.Exists(dosya))
                    File.Delete(dosya);
            }

            MessageBox.Show("Türkçe yama kaldırıldı!", "Solmevo Çeviri");
        }
    }
}
