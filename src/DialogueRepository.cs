/*
 * Loads dialogue rows from per-character CSV files under StreamingAssets and builds a DialogueNode
 * chain from them. Each character file is parsed on its first request and cached under the
 * character key. Rows link through their next-key column, so a dialogue is followed from the
 * requested key until it reaches a row whose next key is empty.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public sealed class DialogueRepository
{
    private Dictionary<string, Dictionary<string, ParsedDialogue>> _dialogues = new Dictionary<string, Dictionary<string, ParsedDialogue>>();


    public async UniTask<DialogueNode> GetDialogue(string characterKey, string dialogueKey)
    {
        try
        {
            // Parsed once per character; later calls read only the cache.
            if (_dialogues.ContainsKey(characterKey) == false)
            {
                _dialogues[characterKey] = await Parse(Application.streamingAssetsPath + "/Dialogues/" + characterKey + ".csv");
            }

            var baseNode = new DialogueNode();

            DialogueNode currentNode = baseNode;

            var currentKey = dialogueKey;

            while (currentNode != null)
            {
                // A missing key throws, the catch below returns null, and the whole dialogue is
                // dropped. Example: rows a→b and b→"" build two nodes.
                var parsed = _dialogues[characterKey][currentKey];

                currentNode.phrase = parsed.ruText;

                currentKey = parsed.nextDialogueKey;

                if (string.IsNullOrEmpty(currentKey) == false)
                {
                    currentNode.nextNode = new DialogueNode();
                }

                currentNode = currentNode.nextNode;
            }

            return baseNode;
        }
        catch(Exception e)
        {
            Debug.Log($"Не удалось загрузить диалог с ошибкой: {e}");
            return null;
        }
    }

    private async UniTask<Dictionary<string, ParsedDialogue>> Parse(string fileName)
    {
        using (var stream = new StreamReader(fileName))
        {
            var dict = new Dictionary<string, ParsedDialogue>();

            // Splits on '\n' only, so with CRLF endings a trailing '\r' stays at the end of the
            // last field.
            string[] result = (await stream.ReadToEndAsync()).Split('\n');

            var bulder = new StringBuilder();

            foreach (var line in result)
            {
                bool isQuoteOpened = false;

                int counter = 0;

                ParsedDialogue parsedDialogue = new ParsedDialogue();

                foreach (var item in line)
                {
                    // Quotes only toggle the quoted state and are not kept, so commas inside
                    // quotes stay as text; a doubled quote toggles twice and vanishes.
                    if (item == '"')
                    {
                        isQuoteOpened = !isQuoteOpened;
                    }
                    else if (isQuoteOpened == false && item == ',')
                    {
                        // Columns are key, next key, text. The text after the last comma then
                        // overwrites ruText: "a,b,Hi" gives text "Hi", while "a,b,Hi,x" ends with
                        // "x".
                        switch (counter)
                        {
                            case 0: parsedDialogue.key = bulder.ToString(); break;
                            case 1: parsedDialogue.nextDialogueKey = bulder.ToString(); break;
                            case 2: parsedDialogue.ruText = bulder.ToString(); break;
                        }

                        counter++;

                        bulder.Clear();
                    }
                    else
                    {
                        bulder.Append(item);
                    }
                }

                parsedDialogue.ruText = bulder.ToString();

                bulder.Clear();

                // A line without commas leaves key null and is skipped; for a duplicate key, the
                // last row wins.
                if (parsedDialogue.key != null)
                {
                    dict[parsedDialogue.key] = parsedDialogue;
                }
            }

            return dict;
        }
    }

    private struct ParsedDialogue
    {
        public string key;
        public string ruText;
        public string nextDialogueKey;
    }
}
