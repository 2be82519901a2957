/*
 * End-to-end install tests that click Form1's platform buttons on the shared UI thread and check
 * what ends up on disk. The game is faked as a temporary folder holding an alt/Cities2.exe of
 * chosen size. Patch files are written under the real mods cache path below the user profile. Each
 * placed file is compared byte for byte with the resource embedded in Form1's assembly. Cleanup
 * removes both the fake game and the profile's AppData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DaldaDor.Tests
{
    public class InstallTests : IDisposable
    {
        private static readonly string Profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        private static readonly string Mods = Path.Combine(Profile, "AppData", "LocalLow", "Colossal Order", "Cities Skylines II", ".cache", "Mods");
        /// <summary>
        /// A fresh GUID-named folder per test instance, so every test starts from an empty game
        /// folder.
        /// </summary>
        private readonly string game = Path.Combine(Path.GetTempPath(), "daldador-game-" + Guid.NewGuid().ToString("N"));

        public InstallTests()
        {
            // Dispose deletes AppData under the profile recursively, so the tests refuse to run
            // unless the profile is the dedicated test home directory.
            Assert.EndsWith("daldador-tests-home", Profile);
            Directory.CreateDirectory(game);
        }

        public void Dispose()
        {
            Directory.Delete(game, true);
            if (Directory.Exists(Path.Combine(Profile, "AppData")))
                Directory.Delete(Path.Combine(Profile, "AppData"), true);
        }

        /// <summary>
        /// The byte count is the only thing the install checks here: 512000 zero bytes pass and
        /// 511999 are refused.
        /// </summary>
        private void MakeGame(int bytes)
        {
            Directory.CreateDirectory(Path.Combine(game, "alt"));
            File.WriteAllBytes(Path.Combine(game, "alt", "Cities2.exe"), new byte[bytes]);
        }

        // Clicks the button on a loaded window with the game folder (or the given folder) in the box, waits for the messages that it
        // says (after an install: "kuruldu" and a links error for each of lines 5, 6 and 7) and returns them.
        private List<string> Click(string button, int said, Action after = null, string folder = null)
        {
            int before = 0;
            var messages = Ui.Run(async (form, seen) =>
            {
                await Ui.Loaded(form);
                Ui.Get<TextBox>(form, "dosyakonumu").Text = folder ?? game;
                before = seen.Count;
                Ui.Get<Button>(form, button).PerformClick();
                // Waits until this click has produced at least `said` new messages, failing after
                // the 20-second limit in Ui.Until.
                await Ui.Until(() => seen.Count - before >= said);
                // Runs on the UI thread while the form is still open, so message boxes it causes
                // are collected too.
                after?.Invoke();
            });
            // Drops messages from before the click, such as any raised while the window was
            // loading.
            return messages.Skip(before).ToList();
        }

        [Theory]
        [InlineData("steamButton")]
        [InlineData("gamepassButton")]
        public void Install_writes_the_six_patch_files_where_the_game_reads_them(string button)
        {
            MakeGame(512000);

            // Four messages: the success text first, then the three links errors named above.
            Assert.Equal("Türkçe yama kuruldu!", Click(button, 4).First());

            string vanilla = Path.Combine("Localization", "en-US", "Vanilla", "en-US.json");
            string patch = Path.Combine(Mods, "mods_unmanaged", "9259_52");
            var placed = new[]
            {
                ("en-US.json", Path.Combine(Mods, "mods_subscribed", "75426_64", vanilla)),
                ("en-US.json", Path.Combine(patch, vanilla)),
                ("I18NEverywhere.json", Path.Combine(Mods, "mods_subscribed", "75426_64", "Localization", "en-US", "Mod", "I18NEverywhere.json")),
                ("i18n.json", Path.Combine(patch, "i18n.json")),
                ("cover_52.jpg", Path.Combine(patch, ".metadata", "cover_52.jpg")),
                ("metadata.json", Path.Combine(patch, ".metadata", "metadata.json")),
                ("CitiesSkylines2_YamaKaldır.exe", Path.Combine(game, "CitiesSkylines2_YamaKaldır.exe")),
            };
            // The vanilla en-US.json resource must appear in two places: the subscribed mod and
            // the patch folder.
            foreach (var (name, path) in placed)
                Assert.Equal(Embedded(name), File.ReadAllBytes(path));
        }

        [Fact]
        public void Install_refuses_a_folder_without_a_full_size_game_and_writes_nothing()
        {
            MakeGame(511999);
            // A too-small exe is checked only by the end of the message; the missing-file and
            // missing-folder cases below expect the full "2: " text.
            Assert.EndsWith("Oyun bulunamadı!", Click("steamButton", 1).Single());

            File.Delete(Path.Combine(game, "alt", "Cities2.exe"));
            Assert.Equal("2: Oyun bulunamadı!", Click("gamepassButton", 1).Single());
            Assert.Equal("2: Oyun bulunamadı!", Click("steamButton", 1, folder: Path.Combine(game, "yok")).Single());

            // None of the three refusals may create anything under the profile or in the game
            // folder.
            Assert.False(Directory.Exists(Path.Combine(Profile, "AppData")));
            Assert.Empty(Directory.GetFiles(game, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void Epic_button_says_the_patch_does_not_suit_that_platform()
        {
            Ui.Run(async (form, seen) =>
            {
                await Ui.Loaded(form);
                int before = seen.Count;
                Ui.Get<Button>(form, "epicButton").PerformClick();
                Assert.Equal("Türkçe yama bu platform için uyumlu değil veya oyun bu platformda bulunmuyor.", seen.Skip(before).Single());
            });
        }

        [Fact]
        public void Remover_copied_by_the_install_takes_the_patch_away()
        {
            MakeGame(512000);
            var said = Click("steamButton", 4, () =>
            {
                // Loads the copied exe as an assembly in this process and calls its parameterless
                // entry point, so the removal message box is collected into this click's list.
                var remover = Assembly.Load(File.ReadAllBytes(Path.Combine(game, "CitiesSkylines2_YamaKaldır.exe")));
                remover.EntryPoint.Invoke(null, null);
            });

            Assert.Equal("Türkçe yama kaldırıldı!", said.Last());
            Assert.False(Directory.Exists(Path.Combine(Mods, "mods_unmanaged", "9259_52")));
            // Counts only files, so the empty Vanilla and Mod folders left behind still pass.
            Assert.Empty(Directory.GetFiles(Path.Combine(Mods, "mods_subscribed"), "*", SearchOption.AllDirectories));
        }

        private static byte[] Embedded(string name)
        {
            // Resources are named with the "DaldaDor." prefix plus the file name; an unknown name
            // yields a null stream and CopyTo then throws.
            using (var stream = typeof(Form1).Assembly.GetManifestResourceStream("DaldaDor." + name))
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
