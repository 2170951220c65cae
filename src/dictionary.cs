using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;




namespace ConsoleApp5
{
    /// <summary>
    /// One named vocabulary list. Words is the in-memory state that is serialised to the JSON
    /// store; the .txt file is a copy rebuilt from Words after each edit.
    /// </summary>
    public class Dictionary
    {
        public string Name { get; set; }
        /// <summary>
        /// Path is a settable property, so it is also written to and read back from the JSON store
        /// along with every other public property.
        /// </summary>
        public string Path { get; set; } = @"C:\Users\User\source\repos\экз\экз\dictionaries";
        public List<Word> Words { get; set; } = new List<Word>();
        /// <summary>
        /// The plain-text copy of a list is the file CreateDictionary makes, Path\Name\Name.txt;
        /// AddWordAndTranslate and the rewrite loops write here, and the delete menu removes this
        /// path.
        /// </summary>
        public string FilePath => System.IO.Path.Combine(Path, Name, Name + ".txt");
        /// <summary>
        /// Every list shares this one favourites file, so favourites added from any list are
        /// appended to the same text file.
        /// </summary>
        public string FavouritesPath { get; set; } = @"C:\Users\User\source\repos\экз\экз\favourites\FWords.txt";
        /// <summary>
        /// FavouritesWords is also serialised to JSON, so the duplicate check in the favourites
        /// menu holds across restarts only for words added through this list.
        /// </summary>
        public List<Word> FavouritesWords { get; set; } = new List<Word>();
        

        /// <summary>
        /// A null or empty name is rejected here. The JSON deserialiser builds objects through this
        /// constructor too, so a stored entry with an empty Name makes loading throw.
        /// </summary>
        public Dictionary(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Имя не может быть пустым!");
            }
            Name = name;
        }

        /// <summary>
        /// Creates the folder and an empty text file for the list, then waits for a key so the
        /// message stays on screen before the menu clears it.
        /// </summary>
        public void CreateDictionary()
        {
            string directoryPath = System.IO.Path.Combine(Path, Name);
            // CreateDirectory does nothing if the folder already exists, so creating a list under
            // an existing name does not fail here.
            Directory.CreateDirectory(directoryPath);
            // File.Create truncates an existing file of the same name and returns an open stream;
            // Close releases the handle so later writers can open the file.
            File.Create(FilePath).Close();
            Console.WriteLine($"Словарь '{Name}' создан.\nНажмите любую клавишу для продолжения...");
            Console.ReadKey();
        }

        /// <summary>
        /// Blocks until Enter and always returns an entry of the list. Callers check that the list
        /// is not empty first, since with an empty list Enter would index element 0 and throw.
        /// </summary>
        public  static Dictionary ChooseDictionary(List<Dictionary> dictionaries)
        {
            int selectedIndex = 0;

            while (true)
            {
                Console.Clear();
                Console.WriteLine("Выберите словарь:");

                for (int i = 0; i < dictionaries.Count; i++)
                {
                    if (i == selectedIndex)
                    {
                        Console.ForegroundColor = ConsoleColor.Yellow;
                        Console.WriteLine($"> {dictionaries[i].Name}");
                        Console.ResetColor();
                    }
                    else
                    {
                        Console.WriteLine($"  {dictionaries[i].Name}");
                    }
                }

                ConsoleKey keyPressed = Console.ReadKey(true).Key;

                switch (keyPressed)
                {
                    case ConsoleKey.Enter:
                        return dictionaries[selectedIndex];
                    case ConsoleKey.UpArrow:
                        // The cursor is clamped to 0..Count-1 and does not wrap; this menu has no
                        // "back" row, so Enter is the only way out.
                        selectedIndex = Math.Max(0, selectedIndex - 1);
                        break;
                    case ConsoleKey.DownArrow:
                        selectedIndex = Math.Min(dictionaries.Count - 1, selectedIndex + 1);
                        break;
                }
            }
        }

        public void AddWord(Word word)
        {
            // Terms are compared with ordinal, case-sensitive equality, so "Cat" and "cat" count
            // as different words. A duplicate is dropped here, and the menu looks in Words to see
            // whether the word was stored; only a stored word gets its line in the text copy.
            if (!Words.Exists(w => w.Term == word.Term))
            {
                Words.Add(word);
                AddWordAndTranslate(word);
            }
        }

        /// <summary>
        /// Appends one "term - t1,t2" line to the text copy; the file is created if it is missing.
        /// </summary>
        public void AddWordAndTranslate(Word word)
        {
            using (StreamWriter writer = new StreamWriter(FilePath, true))
            {
                writer.WriteLine($"{word.Term} - {string.Join(",", word.Translations)}");
            }
        }

        public static void SaveDictionaries(List<Dictionary> dictionaries)
        {
            // The whole list of lists is serialised at once, so every save replaces the earlier
            // JSON in full.
            string json = JsonSerializer.Serialize(dictionaries);
            File.WriteAllText(@"C:\Users\User\source\repos\экз\экз\dictionaries.json", json);
        }


        /// <summary>
        /// A missing file yields an empty list, so the first run starts with no lists. Property
        /// names are matched without regard to case when reading.
        /// </summary>
        public static List<Dictionary> LoadDictionaries()
        {
            string jsonFilePath = @"C:\Users\User\source\repos\экз\экз\dictionaries.json";
            if (File.Exists(jsonFilePath))
            {
                string json = File.ReadAllText(jsonFilePath);
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                };
                // Deserialize returns null for a file that contains only the JSON literal null,
                // and callers use the result without a null check.
                return JsonSerializer.Deserialize<List<Dictionary>>(json, options);
            }
            else
            {
                return new List<Dictionary>();
            }
        }

        /// <summary>
        /// Draws a flat menu with a "&gt; " marker and yellow text on the selected row; the screen
        /// is cleared first, so any heading printed beforehand is lost.
        /// </summary>
        public static void DrawMenu(string[] list, int index)
        {
            Console.Clear();
            for (int i = 0; i < list.Length; i++)
            {
                if (i == index)
                {
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    Console.WriteLine("> " + list[i]);
                    Console.ResetColor();
                }
                else
                {
                    Console.WriteLine("  " + list[i]);
                }
            }
        }

        /// <summary>
        /// This overload highlights with a yellow background instead of a marker. The colour is
        /// reset after every unselected row and once more at the end so the highlight does not leak
        /// into later output.
        /// </summary>
        public static void DrawMenu(List<Dictionary> list, int index)
        {
            Console.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                if (i == index)
                {
                    Console.BackgroundColor = ConsoleColor.Yellow;
                    Console.ForegroundColor = ConsoleColor.Black;
                }
                else
                {
                    Console.ResetColor();
                }
                Console.WriteLine(list[i].Name);
            }
            Console.ResetColor();
        }

        /// <summary>
        /// The cursor runs from 0 to Words.Count; the extra row at Words.Count is the "back" entry
        /// drawn by DrawWordsMenu.
        /// </summary>
        public void UpdateWord()
        {
            // An empty list returns at once, because the picker could otherwise only show "back"
            // and the index checks below assume at least one word.
            if (Words.Count == 0)
            {
                Console.WriteLine($"Словарь '{Name}' пуст. Добавьте слово с переводом сначала.");
                Console.WriteLine("Нажмите любую клавишу для продолжения...");
                Console.ReadKey();
                return;
            }

            int selectedIndex = 0;

            while (true)
            {
                Console.Clear();
                Console.WriteLine($"Выберите слово для изменения в словаре '{Name}':");
                DrawWordsMenu(selectedIndex);

                ConsoleKey keyPressed = Console.ReadKey(true).Key;

                if (keyPressed == ConsoleKey.Enter)
                {
                    // Selecting the "back" row must be caught before Words[selectedIndex] is read,
                    // because that index is one past the end.
                    if (selectedIndex == Words.Count)
                    {
                        return;
                    }

                    Console.WriteLine($"Введите новое название для слова '{Words[selectedIndex].Term}':");
                    // ReadLine may return an empty string, or null when input ends, and either is
                    // stored as the new term without checks.
                    string newTerm = Console.ReadLine();
                    Words[selectedIndex].Term = newTerm;

                    // StreamWriter without the append flag truncates the file, so the text copy is
                    // rebuilt from all of Words; with Words = [a, b], the file ends up with
                    // exactly two lines.
                    using (StreamWriter writer = new StreamWriter(FilePath))
                    {
                        foreach (var item in Words)
                        {
                            writer.WriteLine($"{item.Term} - {string.Join(",", item.Translations)}");
                        }
                    }

                    Console.WriteLine($"Слово изменено на '{newTerm}'. Нажмите любую клавишу для продолжения...");
                    Console.ReadKey();
                    return;
                }
                else if (keyPressed == ConsoleKey.UpArrow)
                {
                    selectedIndex = Math.Max(0, selectedIndex - 1);
                }
                else if (keyPressed == ConsoleKey.DownArrow)
                {
                    // The upper bound is Words.Count rather than Count-1 so the cursor can reach
                    // the "back" row; with 3 words the cursor can be 0, 1, 2 or 3.
                    selectedIndex = Math.Min(Words.Count, selectedIndex + 1);
                }
            }
        }

        /// <summary>
        /// Two nested pickers: first a word, then one of its translations. Both have a trailing
        /// "back" row at index Count.
        /// </summary>
        public void UpdateTranslation()
        {
            if (Words.Count == 0)
            {
                Console.WriteLine($"Словарь '{Name}' пуст. Добавьте слово с переводом сначала.");
                Console.WriteLine("Нажмите любую клавишу для продолжения...");
                Console.ReadKey();
                return;
            }

            int selectedWordIndex = 0;
            int selectedTranslationIndex = 0;

            while (true)
            {
                Console.Clear();
                Console.WriteLine($"Выберите слово для изменения перевода в словаре '{Name}':");
                DrawWordsMenu(selectedWordIndex);

                ConsoleKey keyPressed = Console.ReadKey(true).Key;

                if (keyPressed == ConsoleKey.Enter)
                {
                    if (selectedWordIndex == Words.Count)
                    {
                        return;
                    }

                    Word selectedWord = Words[selectedWordIndex];
                    // The translation cursor starts at 0 each time a word is opened, so an earlier
                    // position does not carry over to a word with fewer translations.
                    selectedTranslationIndex = 0;

                    while (true)
                    {
                        Console.Clear();
                        Console.WriteLine($"Выберите перевод для слова '{selectedWord.Term}':");
                        DrawTranslationsMenu(selectedWord, selectedTranslationIndex);

                        ConsoleKey translationKeyPressed = Console.ReadKey(true).Key;

                        if (translationKeyPressed == ConsoleKey.Enter)
                        {
                            if (selectedTranslationIndex == selectedWord.Translations.Count)
                            {
                                // Breaking leaves only the translation picker, so "back" here
                                // returns to the word list rather than out of the method.
                                break; 
                            }

                            Console.WriteLine($"Введите новый перевод для слова '{selectedWord.Term}' (текущий перевод: '{selectedWord.Translations[selectedTranslationIndex]}'):");

                            string newTranslation = Console.ReadLine();
                            // Replaces the translation in place, so the list keeps its length and
                            // order. The new value is not checked against the other translations,
                            // so duplicates can arise here even though AddTranslation avoids them.
                            selectedWord.Translations[selectedTranslationIndex] = newTranslation;

                            using (StreamWriter writer = new StreamWriter(FilePath))
                            {
                                foreach (var item in Words)
                                {
                                    writer.WriteLine($"{item.Term} - {string.Join(",", item.Translations)}");
                                }
                            }
                            Console.WriteLine($"Перевод изменен на '{newTranslation}'. Нажмите любую клавишу для продолжения...");
                            Console.ReadKey();
                            return;
                        }
                        else if (translationKeyPressed == ConsoleKey.UpArrow)
                        {
                            selectedTranslationIndex = Math.Max(0, selectedTranslationIndex - 1);
                        }
                        else if (translationKeyPressed == ConsoleKey.DownArrow)
                        {
                            selectedTranslationIndex = Math.Min(selectedWord.Translations.Count, selectedTranslationIndex + 1);
                        }
                    }
                }
                else if (keyPressed == ConsoleKey.UpArrow)
                {
                    selectedWordIndex = Math.Max(0, selectedWordIndex - 1);
                }
                else if (keyPressed == ConsoleKey.DownArrow)
                {
                    selectedWordIndex = Math.Min(Words.Count, selectedWordIndex + 1);
                }
            }




        }

        /// <summary>
        /// Deletion needs a second Enter. Any other key at the prompt returns without a change,
        /// since the return below runs on both paths.
        /// </summary>
        public void DeleteWord()
        {
            if (Words.Count == 0)
            {
                Console.WriteLine($"Словарь '{Name}' пуст. Добавьте слово с переводом сначала.");
                Console.WriteLine("Нажмите любую клавишу для продолжения...");
                Console.ReadKey();
                return;
            }

            int selectedIndex = 0;

            while (true)
            {
                Console.Clear();
                Console.WriteLine($"Выберите слово для удаления в словаре '{Name}':");
                DrawWordsMenu(selectedIndex);

                ConsoleKey keyPressed = Console.ReadKey(true).Key;

                if (keyPressed == ConsoleKey.Enter)
                {
                    if (selectedIndex == Words.Count)
                    {
                        return;
                    }

                    Console.WriteLine($"Вы уверены, что хотите удалить слово '{Words[selectedIndex].Term}'? Нажмите Enter для подтверждения.");
                    ConsoleKey confirmKey = Console.ReadKey(true).Key;

                    if (confirmKey == ConsoleKey.Enter)
                    {
                        // The word is removed from memory before the text copy is rewritten, so
                        // the file reflects the list after the deletion.
                        Words.RemoveAt(selectedIndex);

                        using (StreamWriter writer = new StreamWriter(FilePath))
                        {
                            foreach (var item in Words)
                            {
                                writer.WriteLine($"{item.Term} - {string.Join(",", item.Translations)}");
                            }
                        }
                        Console.WriteLine($"Слово удалено. Нажмите любую клавишу для продолжения...");
                        Console.ReadKey();
                    }
                    return;
                }
                else if (keyPressed == ConsoleKey.UpArrow)
                {
                    selectedIndex = Math.Max(0, selectedIndex - 1);
                }
                else if (keyPressed == ConsoleKey.DownArrow)
                {
                    selectedIndex = Math.Min(Words.Count, selectedIndex + 1);
                }
            }
        }

        /// <summary>
        /// Removes one translation from a word, but never the last one, so every saved word keeps
        /// at least one translation.
        /// </summary>
        public void DeleteTranslation()
        {
            if (Words.Count == 0)
            {
                Console.WriteLine($"Словарь '{Name}' пуст. Добавьте слово с переводом сначала.");
                Console.WriteLine("Нажмите любую клавишу для продолжения...");
                Console.ReadKey();
                return;
            }

            int selectedWordIndex = 0;
            int selectedTranslationIndex = 0;

            while (true)
            {
                Console.Clear();
                Console.WriteLine($"Выберите слово для удаления перевода в словаре '{Name}':");
                DrawWordsMenu(selectedWordIndex);

                ConsoleKey keyPressed = Console.ReadKey(true).Key;

                if (keyPressed == ConsoleKey.Enter)
                {
                    if (selectedWordIndex == Words.Count)
                    {
                        return;
                    }

                    Word selectedWord = Words[selectedWordIndex];
                    selectedTranslationIndex = 0;

                    // A word with only one translation is refused before the picker opens. The
                    // rule is checked only at this point, and only one translation is removed per
                    // call.
                    if (selectedWord.Translations.Count == 1)
                    {
                        Console.WriteLine($"Невозможно удалить последний перевод для слова '{selectedWord.Term}'. Нажмите любую клавишу для продолжения...");
                        Console.ReadKey();
                        return;
                    }

                    while (true)
                    {
                        Console.Clear();
                        Console.WriteLine($"Выберите перевод для удаления из слова '{selectedWord.Term}':");
                        DrawTranslationsMenu(selectedWord, selectedTranslationIndex);

                        ConsoleKey translationKeyPressed = Console.ReadKey(true).Key;

                        if (translationKeyPressed == ConsoleKey.Enter)
                        {
                            if (selectedTranslationIndex == selectedWord.Translations.Count)
                            {
                                break; 
                            }

                            Console.WriteLine($"Вы уверены, что хотите удалить перевод '{selectedWord.Translations[selectedTranslationIndex]}'? Нажмите Enter для подтверждения.");
                            ConsoleKey confirmKey = Console.ReadKey(true).Key;

                            if (confirmKey == ConsoleKey.Enter)
                            {
                                // With 2 translations the word is left with 1, so the guard above
                                // still holds for the next call.
                                selectedWord.Translations.RemoveAt(selectedTranslationIndex);

                                using (StreamWriter writer = new StreamWriter(FilePath))
                                {
                                    foreach (var item in Words)
                                    {
                                        writer.WriteLine($"{item.Term} - {string.Join(",", item.Translations)}");
                                    }
                                }
                                Console.WriteLine($"Перевод удален. Нажмите любую клавишу для продолжения...");
                                Console.ReadKey();
                                // Any key other than Enter at the confirm prompt falls through and
                                // the translation picker is drawn again, not left.
                                return;
                            }
                        }
                        else if (translationKeyPressed == ConsoleKey.UpArrow)
                        {
                            selectedTranslationIndex = Math.Max(0, selectedTranslationIndex - 1);
                        }
                        else if (translationKeyPressed == ConsoleKey.DownArrow)
                        {
                            selectedTranslationIndex = Math.Min(selectedWord.Translations.Count, selectedTranslationIndex + 1);
                        }
                    }
                }
                else if (keyPressed == ConsoleKey.UpArrow)
                {
                    selectedWordIndex = Math.Max(0, selectedWordIndex - 1);
                }
                else if (keyPressed == ConsoleKey.DownArrow)
                {
                    selectedWordIndex = Math.Min(Words.Count, selectedWordIndex + 1);
                }
            }
        }

        /// <summary>
        /// Draws the words plus a "back" row at index Words.Count. It does not clear the screen, so
        /// callers print their heading first and it stays visible.
        /// </summary>
        public void DrawWordsMenu(int selectedIndex)
        {
            
            for (int i = 0; i < Words.Count; i++)
            {
                if (i == selectedIndex)
                {
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    Console.WriteLine($"> {Words[i].Term}");
                    Console.ResetColor();
                }
                else
                {
                    Console.WriteLine($"  {Words[i].Term}");
                }
            }
            if (selectedIndex == Words.Count)
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine($"> Назад");
                Console.ResetColor();
            }
            else
            {
                Console.WriteLine($"  Назад");
            }
        }

        /// <summary>
        /// Adds two rows after the words: favourites at Words.Count and "back" at Words.Count+1.
        /// Callers must let the cursor reach Count+1. It does not clear the screen, so the heading
        /// printed before the call stays visible.
        /// </summary>
        public void DrawWordsMenuWithOptions(int selectedIndex)
        {
            for (int i = 0; i < Words.Count; i++)
            {
                
                if (i == selectedIndex)
                {
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    Console.WriteLine($"> {Words[i].Term}");
                    Console.ResetColor();
                }
                else
                {
                    Console.WriteLine($"  {Words[i].Term}");
                }
            }

            if (selectedIndex == Words.Count)
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine($"> Просмотр избранного");
                Console.ResetColor();
            }
            else
            {
                Console.WriteLine($"  Просмотр избранного");
            }

            if (selectedIndex == Words.Count + 1)
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine($"> Назад");
                Console.ResetColor();
            }
            else
            {
                Console.WriteLine($"  Назад");
            }
        }

        /// <summary>
        /// Does not clear the screen, so the heading printed by the caller just before stays; the
        /// "back" row is at index word.Translations.Count.
        /// </summary>
        private void DrawTranslationsMenu(Word word, int selectedIndex)
        {
            for (int i = 0; i < word.Translations.Count; i++)
            {
                if (i == selectedIndex)
                {
                    Console.ForegroundColor = ConsoleColor.Yellow;
                    Console.WriteLine($"> {word.Translations[i]}");
                    Console.ResetColor();
                }
                else
                {
                    Console.WriteLine($"  {word.Translations[i]}");
                }
            }

            if (selectedIndex == word.Translations.Count)
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine($"> Назад");
                Console.ResetColor();
            }
            else
            {
                Console.WriteLine($"  Назад");
            }
        }

        /// <summary>
        /// Only the word's own translations are printed, numbered from 1. The dictionaries and
        /// selectedIndex parameters are not read.
        /// </summary>
        public void ViewTranslations(List<Dictionary> dictionaries, Word word, int selectedIndex)
        {
            Console.Clear();
            Console.WriteLine($"Переводы для слова '{word.Term}' в словаре:");

             if (word.Translations.Count == 0)
                {
                    Console.WriteLine("Переводы отсутствуют.");
                }
                else
                {
                    for (int i = 0; i < word.Translations.Count; i++)
                    {
                        Console.WriteLine($"{i + 1}. {word.Translations[i]}");
                    }
                }

            Console.WriteLine("Нажмите любую клавишу для продолжения...");
            Console.ReadKey();
        }

        /// <summary>
        /// Shows this list's lines of the shared favourites file, which is read again on each pass.
        /// The loop repeats until Escape, so other keys only redraw the screen.
        /// </summary>
        public void ViewFavouriteWords()
        {
            while (true)
            {
                Console.Clear();
                Console.WriteLine($"Избранные слова в словаре '{Name}':");

                if (File.Exists(FavouritesPath))
                {
                    // Other lists' favourites share the file, so only lines whose term is among
                    // this list's FavouritesWords are kept; none left is reported as "no
                    // favourites" instead of printing nothing.
                    string[] favouriteWords = File.ReadAllLines(FavouritesPath).Where(line => FavouritesWords.Exists(w => line.StartsWith(w.Term + " - "))).ToArray();
                    if (favouriteWords.Length == 0)
                    {
                        Console.WriteLine("Избранные слова отсутствуют.");
                    }
                    else
                    {
                        foreach (var word in favouriteWords)
                        {
                            Console.WriteLine(word);
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Файл с избранными словами не найден.");
                }

                Console.WriteLine("Нажмите Escape для возврата назад...");
                ConsoleKey keyPressed = Console.ReadKey(true).Key;

                if (keyPressed == ConsoleKey.Escape)
                {
                    return;
                }
            }
        }
    }
}
