/*
 * Drives the console program through its Russian menu as a user would, with one xunit test per
 * menu job, and then checks the files the program leaves behind: each list's text copy,
 * dictionaries.json and the favourites file. Each test gets a new temporary directory, which
 * Dispose deletes with its contents, and starts the program there through Terminal. CreateList and
 * AddWord bundle key sequences that several tests share, and they leave the next Choose to wait
 * for the main menu. Each step waits for the prompt it expects before sending the next key, so a
 * test fails at the first prompt the program does not print.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using Xunit;
using static ConsoleApp5.Tests.Terminal;

namespace ConsoleApp5.Tests
{
    /// <summary>One test a menu job, each in a fresh working directory where the program's fixed paths land.</summary>
    public sealed class JobTests : IDisposable
    {
        /// <summary>
        /// The tests run under a Unix terminal, where this string is not rooted and backslashes are
        /// ordinary name characters, so Path.Combine appends it under dir as one long entry name
        /// instead of replacing dir.
        /// </summary>
        const string Root = @"C:\Users\User\source\repos\экз\экз\";

        /// <summary>
        /// xunit builds a new instance for each test, so each test gets its own directory.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("consoleapp5-").FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Gives the folder of one list inside the program's dictionaries folder.
        /// </summary>
        string ListFolder(string name) => Path.Combine(dir, Root + "dictionaries", name);

        /// <summary>
        /// Each list's text copy sits inside its folder and is named after the list.
        /// </summary>
        string TextCopy(string name) => File.ReadAllText(Path.Combine(ListFolder(name), name + ".txt"));

        string FavouritesFile => Path.Combine(dir, Root + @"favourites\FWords.txt");

        /// <summary>dictionaries.json with its non-ASCII text unescaped.</summary>
        string Saved() => JsonSerializer.Serialize(JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, Root + "dictionaries.json"))).RootElement,
            new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

        /// <summary>
        /// The creation message has to be dismissed with a key before the main menu comes back.
        /// </summary>
        static void CreateList(Terminal terminal, string name)
        {
            terminal.Choose("создать словарь", "Введите название словаря");
            terminal.Press(name + Enter, $"Словарь '{name}' создан.");
            terminal.Send(AnyKey);
        }

        /// <summary>Adds a word to the first list; an empty line ends its translations.</summary>
        static void AddWord(Terminal terminal, string term, params string[] translations)
        {
            // Enter takes the first list because the list picker starts with its cursor on the
            // first entry.
            terminal.Choose("добавить слово и перевод", "Выберите словарь");
            terminal.Press(Enter, "Введите слово");
            terminal.Press(term + Enter, "Введите перевод");
            foreach (string translation in translations)
            {
                terminal.Press(translation + Enter, "Введите перевод");
            }
            // An empty translation ends input; the word is saved and the program waits for a key.
            terminal.Press(Enter, "Нажмите любую клавишу для продолжения...");
            terminal.Send(AnyKey);
        }

        [Fact]
        public void CreateList_MakesFolderAndEmptyTextCopy_EmptyNameCreatesNothing()
        {
            using var terminal = new Terminal(dir);
            CreateList(terminal, "animals");
            terminal.Choose("создать словарь", "Введите название словаря");
            // An empty name is rejected with a message, and the rest of the test checks that
            // nothing was created.
            terminal.Press(Enter, "Название словаря не может быть пустым!");
            terminal.Send(AnyKey);
            terminal.SaveAndExit();

            Assert.Equal("", TextCopy("animals"));
            // Only the animals folder exists, so the rejected empty name left no folder or file
            // behind.
            Assert.Equal(new[] { ListFolder("animals") }, Directory.GetFileSystemEntries(Path.Combine(dir, Root + "dictionaries")));
            // One list in the saved JSON array shows that the empty name was not saved either.
            Assert.Single(JsonDocument.Parse(Saved()).RootElement.EnumerateArray());
        }

        [Fact]
        public void AddWord_WritesOneLineToTextCopy_ReportsRepeatsAndSkipsWordsWithoutTranslation()
        {
            using var terminal = new Terminal(dir);
            // With no lists yet, the add job reports that no dictionary was found and returns.
            terminal.Choose("добавить слово и перевод", "Не найдено ни одного словаря");
            terminal.Send(AnyKey);
            CreateList(terminal, "animals");
            // "кот" is entered twice, and the assertion below expects it only once in the text
            // copy.
            AddWord(terminal, "cat", "кот", "кот", "кошка");
            terminal.Choose("добавить слово и перевод", "Выберите словарь");
            terminal.Press(Enter, "Введите слово");
            terminal.Press("cat" + Enter, "Введите перевод");
            terminal.Press("киса" + Enter, "Введите перевод");
            // The repeated word is refused only after its translations have been typed.
            terminal.Press(Enter, "Слово 'cat' уже находится в словаре 'animals'. Слово не сохранено.");
            terminal.Send(AnyKey);
            terminal.Choose("добавить слово и перевод", "Выберите словарь");
            terminal.Press(Enter, "Введите слово");
            terminal.Press("dog" + Enter, "Введите перевод");
            // A word with no translations is not written, so the text copy still holds just the
            // cat line.
            terminal.Press(Enter, "Не добавлено ни одного перевода");

            // The text copy holds one line per word: the term, " - ", and its translations joined
            // by commas with no spaces.
            Assert.Equal("cat - кот,кошка\n", TextCopy("animals"));
            // Rules out a text copy written beside the folder instead of inside it.
            Assert.False(File.Exists(ListFolder("animals") + ".txt"));
        }

        [Fact]
        public void Replace_WordAndTranslation_RewritesTextCopyAndSavesJson()
        {
            using var terminal = new Terminal(dir);
            CreateList(terminal, "animals");
            AddWord(terminal, "dog", "пёс");
            AddWord(terminal, "cat", "кот", "кошка");

            terminal.Choose("заменить слово или перевод", "Выберите словарь");
            // The replace menu starts on "изменить слово"; Enter then lists the words with the
            // cursor on the first one, dog.
            terminal.Press(Enter, "> изменить слово");
            terminal.Press(Enter, "> dog");
            terminal.Press(Enter, "Введите новое название для слова 'dog'");
            terminal.Press("hound" + Enter, "Слово изменено на 'hound'");
            terminal.Send(AnyKey);

            terminal.Choose("заменить слово или перевод", "Выберите словарь");
            terminal.Press(Enter, "> изменить слово");
            // Down moves to "изменить перевод", so the next picker lists words and then that
            // word's translations.
            terminal.Press(Down, "> изменить перевод");
            terminal.Press(Enter, "> hound");
            terminal.Press(Down, "> cat");
            terminal.Press(Enter, "> кот");
            terminal.Press(Down, "> кошка");
            terminal.Press(Enter, "текущий перевод: 'кошка'");
            terminal.Press("киса" + Enter, "Перевод изменен на 'киса'");
            terminal.Send(AnyKey);
            // Waiting for the main menu makes sure the job has finished writing before the files
            // are read below.
            terminal.Expect("> заменить слово или перевод");

            Assert.Equal("hound - пёс\ncat - кот,киса\n", TextCopy("animals"));
            // dictionaries.json is read without save-and-exit, so the replace job writes it by
            // itself.
            string saved = Saved();
            Assert.Contains("{\"Term\":\"hound\",\"Translations\":[\"пёс\"]}", saved);
            Assert.Contains("{\"Term\":\"cat\",\"Translations\":[\"кот\",\"киса\"]}", saved);
        }

        [Fact]
        public void Delete_TranslationThenWord_RefusesLastTranslation()
        {
            using var terminal = new Terminal(dir);
            CreateList(terminal, "animals");
            AddWord(terminal, "cat", "кот", "кошка");
            AddWord(terminal, "dog", "пёс");

            terminal.Choose("удалить слово или перевод", "Выберите словарь");
            terminal.Press(Enter, "> удалить слово");
            terminal.Press(Down, "> удалить перевод");
            terminal.Press(Enter, "> cat");
            terminal.Press(Enter, "> кот");
            // Deleting a translation asks for confirmation, and Enter confirms.
            terminal.Press(Enter, "удалить перевод 'кот'?");
            terminal.Press(Enter, "Перевод удален");
            terminal.Send(AnyKey);

            terminal.Choose("удалить слово или перевод", "Выберите словарь");
            terminal.Press(Enter, "> удалить слово");
            terminal.Press(Down, "> удалить перевод");
            terminal.Press(Enter, "> cat");
            // Cat now has one translation, so opening the translation delete on it is refused at
            // once.
            terminal.Press(Enter, "Невозможно удалить последний перевод для слова 'cat'");
            terminal.Send(AnyKey);

            terminal.Choose("удалить слово или перевод", "Выберите словарь");
            terminal.Press(Enter, "> удалить слово");
            // Enter opens the word picker with the cursor on cat, and Down moves it to dog.
            terminal.Press(Enter, "> cat");
            terminal.Press(Down, "> dog");
            terminal.Press(Enter, "удалить слово 'dog'?");
            terminal.Press(Enter, "Слово удалено");
            terminal.Send(AnyKey);
            terminal.Expect("> удалить слово или перевод");

            Assert.Equal("cat - кошка\n", TextCopy("animals"));
            // Only cat with its remaining translation is left in the saved list.
            Assert.Contains("\"Words\":[{\"Term\":\"cat\",\"Translations\":[\"кошка\"]}]", Saved());
        }

        [Fact]
        public void Find_ListsTranslationsNumbered_EmptyListSaysEmpty()
        {
            using var terminal = new Terminal(dir);
            CreateList(terminal, "animals");
            CreateList(terminal, "birds");
            AddWord(terminal, "cat", "кот", "кошка");

            terminal.Choose("найти перевод слова", "Выберите словарь");
            terminal.Press(Enter, "> cat");
            terminal.Press(Enter, "Переводы для слова 'cat'");
            // Translations are printed in stored order and numbered from 1, and Expect checks them
            // in that order.
            terminal.Expect("1. кот");
            terminal.Expect("2. кошка");
            terminal.Send(AnyKey);

            // With two lists, the picker opens with its cursor on the first list.
            terminal.Choose("найти перевод слова", "> animals");
            terminal.Press(Down, "> birds");
            // An empty list is reported at once instead of showing a word picker.
            terminal.Press(Enter, "Словарь 'birds' пуст");
        }

        [Fact]
        public void ViewFavourites_ShowsThisListsLines_EscapeReturnsToMenu()
        {
            // Seeds the favourites file with lines for words that the animals list does not
            // contain.
            Directory.CreateDirectory(Path.GetDirectoryName(FavouritesFile));
            File.WriteAllText(FavouritesFile, "owl - сова\nfox - лиса\n");
            using var terminal = new Terminal(dir);
            CreateList(terminal, "animals");
            AddWord(terminal, "cat", "кот");

            terminal.Choose("добавить в избранное", "Выберите словарь");
            terminal.Press(Enter, "> cat");
            terminal.Press(Enter, "добавлено в избранное");
            terminal.Send(AnyKey);

            terminal.Choose("найти перевод слова", "Выберите словарь");
            terminal.Press(Enter, "> cat");
            // The word picker of the find job has a favourites entry after the list's words.
            terminal.Press(Down, "> Просмотр избранного");
            // Only cat's line appears, so the seeded owl and fox lines are filtered out; the
            // terminal shows line breaks as \r\n.
            terminal.Press(Enter, "Избранные слова в словаре 'animals':\r\ncat - кот\r\nНажмите Escape");
            // Any key other than Escape only prints the Escape prompt again.
            terminal.Press(AnyKey, "Нажмите Escape для возврата назад");
            terminal.Press(Escape, "> найти перевод слова");
        }

        [Fact]
        public void DeleteList_OtherKeyCancels_EnterRemovesItAndItsTextCopy()
        {
            using var terminal = new Terminal(dir);
            CreateList(terminal, "animals");
            CreateList(terminal, "birds");

            terminal.Choose("удалить словарь", "> animals");
            terminal.Press(Down, "> birds");
            terminal.Press(Enter, "Если вы уверены, что хотите удалить словарь 'birds'");
            // Any key other than Enter at the confirmation cancels the deletion.
            terminal.Press(AnyKey, "Удаление отменено");
            terminal.Send(AnyKey);
            // The cancelled deletion left the birds text copy in place.
            Assert.True(File.Exists(Path.Combine(ListFolder("birds"), "birds.txt")));

            terminal.Choose("удалить словарь", "> animals");
            terminal.Press(Down, "> birds");
            terminal.Press(Enter, "Если вы уверены");
            // This time Enter confirms, and the list is removed.
            terminal.Press(Enter, "Словарь удалён");

            Assert.False(File.Exists(Path.Combine(ListFolder("birds"), "birds.txt")));
            Assert.Equal("", TextCopy("animals"));
            string saved = Saved();
            Assert.Contains("\"Name\":\"animals\"", saved);
            // The JSON is read without save-and-exit, so deleting a list rewrites it directly.
            Assert.DoesNotContain("birds", saved);
        }

        [Fact]
        public void AddToFavourites_AppendsLineOnce()
        {
            using var terminal = new Terminal(dir);
            CreateList(terminal, "animals");
            AddWord(terminal, "cat", "кот", "кошка");

            terminal.Choose("добавить в избранное", "Выберите словарь");
            terminal.Press(Enter, "> cat");
            terminal.Press(Enter, "Слово 'cat' добавлено в избранное");
            terminal.Send(AnyKey);
            terminal.Choose("добавить в избранное", "Выберите словарь");
            terminal.Press(Enter, "> cat");
            // A second add of the same word is refused with a message.
            terminal.Press(Enter, "Слово 'cat' уже находится в избранном");

            // The favourites line uses the same "term - translations" format as the text copy and
            // appears only once.
            Assert.Equal("cat - кот,кошка\n", File.ReadAllText(FavouritesFile));
        }

        [Fact]
        public void SaveAndExit_ListsAreLoadedAtNextStart()
        {
            using (var terminal = new Terminal(dir))
            {
                CreateList(terminal, "animals");
                AddWord(terminal, "cat", "кот", "кошка");
                // The first program exits through its menu job, so its exit code is checked before
                // the second start.
                terminal.SaveAndExit();
            }

            // A new program in the same directory must load the saved list at startup.
            using var restarted = new Terminal(dir);
            // A new Terminal starts at menu index 0, which matches the freshly started program.
            restarted.Choose("найти перевод слова", "> animals");
            restarted.Press(Enter, "> cat");
            restarted.Press(Enter, "1. кот");
            restarted.Expect("2. кошка");
        }
    }
}
