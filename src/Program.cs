using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;



namespace ConsoleApp5
{
    class Program
    {
        /// <summary>
        /// Main menu loop. Changes are written to the JSON file after the edit and delete submenus,
        /// after deleting a list, and on exit; creating lists, adding words and adding favourites
        /// are saved only at exit.
        /// </summary>
        static void Main(string[] args)
        {
            // Loaded once at start; every later change works on this same in-memory list until it
            // is saved.
            List<Dictionary> dictionaries = Dictionary.LoadDictionaries();

            string[] list = new string[] { "создать словарь", "добавить слово и перевод", "заменить слово или перевод", "удалить слово или перевод", "найти перевод слова", "удалить словарь", "добавить в избранное", "сохранить и выйти" };
            int index = 0;

            while (true)
            {
                Dictionary.DrawMenu(list, index);

                ConsoleKey keyPressed = Console.ReadKey(true).Key;

                if (keyPressed == ConsoleKey.Enter)
                {
                    Console.Clear();
                    switch (index)
                    {
                        case 0:
                            Console.WriteLine("Введите название словаря: ");
                            string newDictionaryName = Console.ReadLine();
                            // An empty name is rejected here before the constructor would throw;
                            // the message waits for a key before the menu clears it.
                            if (string.IsNullOrEmpty(newDictionaryName))
                            {
                                Console.WriteLine("Название словаря не может быть пустым!\nНажмите любую клавишу для продолжения...");
                                Console.ReadKey();
                                break;

                            }
                            // The new list is not checked against existing names, so two lists can
                            // share a name and the same files.
                            Dictionary dictionary = new Dictionary(newDictionaryName);
                            dictionary.CreateDictionary();
                            dictionaries.Add(dictionary);
                            break;
                        case 1:
                            Console.Clear();
                            if (dictionaries.Count == 0)
                            {
                                Console.WriteLine($"Не найдено ни одного словаря. Сначала создайте словарь.\nНажмите любую клавишу, чтобы продолжить...");
                                Console.ReadKey();
                            }
                            else
                            {
                                Dictionary selectedDictionary = Dictionary.ChooseDictionary(dictionaries);
                                Console.Clear();
                                Console.WriteLine("Введите слово: ");
                                string newWordTerm = Console.ReadLine();
                                // The term is not checked for empty input, so a word with an empty
                                // term can be stored if it gets at least one translation.
                                Word newWord = new Word(newWordTerm);

                                
                                bool translationAdded = false;

                                Console.Clear();
                                while (true)
                                {

                                    Console.WriteLine("Введите перевод. Нажмите Enter, чтобы продолжить.");

                                    string newTranslation = Console.ReadLine();
                                    // An empty line ends the input of translations; a null from
                                    // ReadLine at end of input ends it as well.
                                    if (string.IsNullOrEmpty(newTranslation))
                                    {
                                        break;
                                    }
                                    newWord.AddTranslation(newTranslation);
                                    translationAdded = true;
                                    Console.WriteLine($"Перевод '{newTranslation}' добавлен в словарь.");
                                }

                                
                                // A word is stored only if it got at least one translation, which
                                // keeps the rule that every saved word has one.
                                if (translationAdded)
                                {
                                    // AddWord drops a term the list already has, so the message
                                    // says whether the word was stored.
                                    selectedDictionary.AddWord(newWord);
                                    Console.WriteLine(selectedDictionary.Words.Contains(newWord)
                                        ? $"Слово '{newWord.Term}' и переводы добавлены в словарь '{selectedDictionary.Name}'. \nНажмите любую клавишу для продолжения..."
                                        : $"Слово '{newWord.Term}' уже находится в словаре '{selectedDictionary.Name}'. Слово не сохранено. \nНажмите любую клавишу для продолжения...");
                                }
                                else
                                {
                                    Console.WriteLine("Не добавлено ни одного перевода. Слово не сохранено в словаре. \nНажмите любую клавишу для продолжения...");
                                }

                                Console.ReadKey();
                            }
                            break;
                        case 2:
                            Console.Clear();
                            if (dictionaries.Count == 0)
                            {
                                Console.WriteLine($"Не найдено ни одного словаря. Сначала создайте словарь.\nНажмите любую клавишу, чтобы продолжить...");
                                Console.ReadKey();
                            }
                            else
                            {
                                Dictionary selectedDictionary = Dictionary.ChooseDictionary(dictionaries);
                                Console.Clear();
                                string[] editOptions = new string[] { "изменить слово", "изменить перевод", "назад" };
                                int editIndex = 0;
                                while (true)
                                {
                                    Dictionary.DrawMenu(editOptions, editIndex);

                                    ConsoleKey submenuKeyPressed = Console.ReadKey(true).Key;

                                    if (submenuKeyPressed == ConsoleKey.Enter)
                                    {
                                        Console.Clear();
                                        switch (editIndex)
                                        {
                                            case 0:
                                                selectedDictionary.UpdateWord();
                                                break;
                                            case 1:
                                                selectedDictionary.UpdateTranslation();
                                                break;
                                            case 2:
                                                break;
                                        }
                                        // Every submenu choice, including "back", ends this loop
                                        // after one action, so the user returns to the main menu.
                                        break;

                                    }
                                    else if (submenuKeyPressed == ConsoleKey.UpArrow)
                                    {
                                        editIndex = Math.Max(0, editIndex - 1);
                                    }
                                    else if (submenuKeyPressed == ConsoleKey.DownArrow)
                                    {
                                        editIndex = Math.Min(editOptions.Length - 1, editIndex + 1);
                                    }
                                }
                                // Saved after any submenu choice, including "back", so the JSON
                                // matches memory once this branch ends.
                                Dictionary.SaveDictionaries(dictionaries);
                            }
                            break;
                        case 3:
                            Console.Clear();
                            if (dictionaries.Count == 0)
                            {
                                Console.WriteLine($"Не найдено ни одного словаря. Сначала создайте словарь.\nНажмите любую клавишу, чтобы продолжить...");
                                Console.ReadKey();
                            }
                            else
                            {
                                Dictionary selectedDictionary = Dictionary.ChooseDictionary(dictionaries);
                                Console.Clear();
                                string[] deleteOptions = new string[] { "удалить слово", "удалить перевод", "назад" };
                                int deleteIndex = 0;
                                while (true)
                                {
                                    Dictionary.DrawMenu(deleteOptions, deleteIndex);

                                    ConsoleKey submenuKeyPressed = Console.ReadKey(true).Key;

                                    if (submenuKeyPressed == ConsoleKey.Enter)
                                    {
                                        Console.Clear();
                                        switch (deleteIndex)
                                        {
                                            case 0:
                                                selectedDictionary.DeleteWord();
                                                break;
                                            case 1:
                                                selectedDictionary.DeleteTranslation();
                                                break;
                                            case 2:
                                                break;

                                        }
                                        break;

                                    }
                                    else if (submenuKeyPressed == ConsoleKey.UpArrow)
                                    {
                                        deleteIndex = Math.Max(0, deleteIndex - 1);
                                    }
                                    else if (submenuKeyPressed == ConsoleKey.DownArrow)
                                    {
                                        deleteIndex = Math.Min(deleteOptions.Length - 1, deleteIndex + 1);
                                    }
                                }
                                Dictionary.SaveDictionaries(dictionaries);
                            }
                            break;
                        case 4:
                            Console.Clear();
                            if (dictionaries.Count == 0)
                            {
                                Console.WriteLine($"Не найдено ни одного словаря. Сначала создайте словарь.\nНажмите любую клавишу, чтобы продолжить...");
                                Console.ReadKey();
                            }
                            else
                            {
                                
                                Dictionary selectedDictionary = Dictionary.ChooseDictionary(dictionaries);
                                // ChooseDictionary clears the screen before returning, so this
                                // message appears right under the list picker.
                                if (selectedDictionary.Words.Count == 0)
                                {
                                    Console.WriteLine($"Словарь '{selectedDictionary.Name}' пуст. Добавьте слово с переводом сначала.");
                                    Console.WriteLine("Нажмите любую клавишу для продолжения...");
                                    Console.ReadKey();
                                    break;
                                }
                                int selectedIndex = 0;

                                while (true)
                                {
                                    Console.Clear();
                                    Console.WriteLine($"Выберите слово для просмотра переводов в словаре '{selectedDictionary.Name}':");
                                    selectedDictionary.DrawWordsMenuWithOptions(selectedIndex);

                                    ConsoleKey wordKeyPressed = Console.ReadKey(true).Key;

                                    if (wordKeyPressed == ConsoleKey.Enter)
                                    {
                                        // Index Count is the favourites row and Count+1 is "back";
                                        // both must be handled before Words[selectedIndex] is
                                        // read.
                                        if (selectedIndex == selectedDictionary.Words.Count)
                                        {
                                            selectedDictionary.ViewFavouriteWords();
                                            break;
                                        }

                                        if (selectedIndex == selectedDictionary.Words.Count + 1)
                                        {
                                            break;
                                        }

                                        Word selectedWord = selectedDictionary.Words[selectedIndex];
                                        selectedDictionary.ViewTranslations(dictionaries, selectedWord, 0);
                                        break;
                                    }
                                    else if (wordKeyPressed == ConsoleKey.UpArrow)
                                    {
                                        selectedIndex = Math.Max(0, selectedIndex - 1);
                                    }
                                    else if (wordKeyPressed == ConsoleKey.DownArrow)
                                    {
                                        // The bound is Count+1 because DrawWordsMenuWithOptions
                                        // adds two rows after the words.
                                        selectedIndex = Math.Min(selectedDictionary.Words.Count +1, selectedIndex + 1);
                                    }
                                }
                            }
                            break;
                        case 5:
                            if (dictionaries.Count == 0)
                            {
                                Console.WriteLine($"Не найдено ни одного словаря. Сначала создайте словарь.\nНажмите любую клавишу, чтобы продолжить...");
                                Console.ReadKey();
                            }
                            else
                            {
                                Dictionary selectedDictionary = Dictionary.ChooseDictionary(dictionaries);
                                Console.WriteLine($"Если вы уверены, что хотите удалить словарь '{selectedDictionary.Name}', нажмите Enter\nНажмите любую клавишу для отмены... ");
                                ConsoleKey confirmKey = Console.ReadKey(true).Key;

                                if (confirmKey == ConsoleKey.Enter)
                                {
                                    // The list is removed from memory before its file and the
                                    // folder made by CreateDictionary are deleted and the JSON
                                    // saved. A list of the same name shares that folder, so it
                                    // stays while such a list is left.
                                    dictionaries.Remove(selectedDictionary);
                                    File.Delete(selectedDictionary.FilePath);
                                    if (!dictionaries.Exists(d => d.Name == selectedDictionary.Name))
                                    {
                                        Directory.Delete(Path.Combine(selectedDictionary.Path, selectedDictionary.Name));
                                    }
                                    Dictionary.SaveDictionaries(dictionaries);
                                    Console.WriteLine("Словарь удалён. Нажмите любую клавишу для продолжения...");
                                }
                                else
                                {
                                    Console.WriteLine("Удаление отменено. Нажмите любую клавишу для продолжения...");
                                }

                                Console.ReadKey();
                            }
                            break;

                        case 6:
                            if (dictionaries.Count == 0)
                            {
                                Console.WriteLine($"Не найдено ни одного словаря. Сначала создайте словарь.\nНажмите любую клавишу, чтобы продолжить...");
                                Console.ReadKey();
                            }
                            else
                            {
                                Dictionary selectedDictionary = Dictionary.ChooseDictionary(dictionaries);
                                if (selectedDictionary.Words.Count == 0)
                                {
                                    Console.WriteLine($"Словарь '{selectedDictionary.Name}' пуст. Добавьте слово с переводом сначала.");
                                    Console.WriteLine("Нажмите любую клавишу для продолжения...");
                                    Console.ReadKey();
                                    break;
                                }
                                int selectedIndex = 0;

                                while (true)
                                {
                                    Console.Clear();
                                    Console.WriteLine($"Выберите слово для добавления в избранное из словаря '{selectedDictionary.Name}':");
                                    selectedDictionary.DrawWordsMenu(selectedIndex);

                                    ConsoleKey favouriteKeyPressed = Console.ReadKey(true).Key;

                                    if (favouriteKeyPressed == ConsoleKey.Enter)
                                    {
                                        if (selectedIndex == selectedDictionary.Words.Count)
                                        {
                                            break;
                                        }

                                        Word selectedWord = selectedDictionary.Words[selectedIndex];

                                        // The duplicate check goes by term against this list's
                                        // in-memory favourites, not the shared file, so the same
                                        // term can still be appended from another list.
                                        if (!selectedDictionary.FavouritesWords.Exists(w => w.Term == selectedWord.Term))
                                        {
                                            selectedDictionary.FavouritesWords.Add(selectedWord);
                                            // Opened in append mode: favourites only grow, and
                                            // this code never rewrites the file.
                                            using (StreamWriter writer = new StreamWriter(selectedDictionary.FavouritesPath, true))
                                            {
                                                writer.WriteLine($"{selectedWord.Term} - {string.Join(",", selectedWord.Translations)}");
                                            }

                                            Console.WriteLine($"Слово '{selectedWord.Term}' добавлено в избранное.\nНажмите любую клавишу для продолжения...");
                                            Console.ReadKey();
                                        }
                                        else
                                        {
                                            Console.WriteLine($"Слово '{selectedWord.Term}' уже находится в избранном.\nНажмите любую клавишу для продолжения...");
                                            Console.ReadKey();
                                        }

                                        break;
                                    }
                                    else if (favouriteKeyPressed == ConsoleKey.UpArrow)
                                    {
                                        selectedIndex = Math.Max(0, selectedIndex - 1);
                                    }
                                    else if (favouriteKeyPressed == ConsoleKey.DownArrow)
                                    {
                                        selectedIndex = Math.Min(selectedDictionary.Words.Count, selectedIndex + 1);
                                    }
                                }
                            }
                            break;

                        case 7:
                            // The only way out of the program; everything changed since the last
                            // save is written here.
                            Dictionary.SaveDictionaries(dictionaries);
                            return;
                    }
                }

                // Runs after Enter as well, but index is changed only by the arrow keys. The
                // cursor stops at both ends and does not wrap.
                switch (keyPressed)
                {
                    case ConsoleKey.DownArrow:
                        if (index < list.Length - 1) index += 1;
                        break;
                    case ConsoleKey.UpArrow:
                        if (index > 0) index -= 1;
                        break;
                }
            }
            
        }
    }
}
