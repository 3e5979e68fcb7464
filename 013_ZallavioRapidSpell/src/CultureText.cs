using System.Collections.Generic;

namespace Zallavio.RapidSpell
{
    /// <summary>
    /// The texts of the user interface in each language: Get gives the translation of an
    /// English text, or the text as passed where there is none (and for English).
    /// </summary>
    public static class CultureText
    {
        private static Dictionary<LanguageType, Dictionary<string, string>> texts;

        public static string Get(string englishText, LanguageType language)
        {
            // Null and English are returned as given without loading the table.
            if (englishText == null || language == LanguageType.ENGLISH || language == LanguageType.AMERICAN)
                return englishText;
            // Loads the table once. texts is only assigned after Load completes, so no thread sees
            // a partly filled table.
            lock (typeof(CultureText))
            {
                if (texts == null)
                    texts = Load();
            }
            Dictionary<string, string> table;
            string text;
            // Keys are case-sensitive and include the & mnemonic, so the text must match its table
            // line exactly. A language missing from Languages also falls back to the English text.
            if (texts.TryGetValue(language, out table) && table.TryGetValue(englishText, out text))
                return text;
            return englishText;
        }

        /// <summary>
        /// Reads the table below: an English text, then one line per language in the order of
        /// Languages, then an empty line.
        /// </summary>
        private static Dictionary<LanguageType, Dictionary<string, string>> Load()
        {
            Dictionary<LanguageType, Dictionary<string, string>> result = new Dictionary<LanguageType, Dictionary<string, string>>();
            foreach (LanguageType l in Languages)
                result[l] = new Dictionary<string, string>();
            // The verbatim string takes the source file's line endings, so "\r" is stripped to
            // give the same lines under CRLF.
            string[] lines = Table.Replace("\r", "").Split('\n');
            for (int i = 0; i + Languages.Length < lines.Length; i += Languages.Length + 2)
            {
                // A literal \n in the table stands for a line break in both key and translation.
                string english = lines[i].Replace("\\n", "\n");
                for (int j = 0; j < Languages.Length; j++)
                    result[Languages[j]][english] = lines[i + 1 + j].Replace("\\n", "\n");
            }
            return result;
        }

        /// <summary>
        /// The order must match the translation lines of every entry. Adding a language means
        /// adding a line to each entry in the same position.
        /// </summary>
        private static readonly LanguageType[] Languages = new LanguageType[] {
            LanguageType.FRENCH, LanguageType.GERMAN, LanguageType.SPANISH, LanguageType.ITALIAN, LanguageType.PORTUGUESE, LanguageType.DUTCH };

        /// <summary>
        /// Every entry must have exactly six translation lines and one empty line: the separator is
        /// skipped by position, not checked, so a missing or extra line shifts every entry after
        /// it. "" is one quote character, and leading or trailing spaces become part of the text.
        /// </summary>
        private const string Table = @"&Ignore
&Ignorer
&Ignorieren
&Omitir
&Ignora
&Ignorar
&Negeren

Not In Dictionary:
Absent du dictionnaire :
Nicht im Wörterbuch:
No está en el diccionario:
Non nel dizionario:
Não está no dicionário:
Niet in woordenboek:

In Dictionary:
Dans le dictionnaire :
Im Wörterbuch:
En el diccionario:
Nel dizionario:
No dicionário:
In woordenboek:

Finished checking selection, would you like to check the rest of the text?
La vérification de la sélection est terminée. Voulez-vous vérifier le reste du texte ?
Die Prüfung der Auswahl ist abgeschlossen. Möchten Sie den restlichen Text prüfen?
Se ha terminado de revisar la selección. ¿Desea revisar el resto del texto?
Controllo della selezione completato. Controllare il resto del testo?
A verificação da seleção terminou. Deseja verificar o resto do texto?
De controle van de selectie is voltooid. Wilt u de rest van de tekst controleren?

Finished Checking Selection
Vérification de la sélection terminée
Prüfung der Auswahl abgeschlossen
Revisión de la selección terminada
Controllo della selezione completato
Verificação da seleção terminada
Controle van de selectie voltooid

The spelling check is complete.
La vérification orthographique est terminée.
Die Rechtschreibprüfung ist abgeschlossen.
La revisión ortográfica ha finalizado.
Il controllo ortografico è completato.
A verificação ortográfica está concluída.
De spellingcontrole is voltooid.

Spelling
Orthographe
Rechtschreibung
Ortografía
Ortografia
Ortografia
Spelling

Checking Document...
Vérification du document...
Dokument wird geprüft...
Revisando el documento...
Controllo del documento...
A verificar o documento...
Document wordt gecontroleerd...

&Resume
&Reprendre
&Fortsetzen
&Reanudar
&Riprendi
&Retomar
&Hervatten

Ignore &All
Ignorer &tout
&Alle ignorieren
Omitir &todas
Ignora &tutto
Ignorar &todas
&Alles negeren

A&dd
A&jouter
&Hinzufügen
A&gregar
Ag&giungi
A&dicionar
&Toevoegen

Suggestions:
Suggestions :
Vorschläge:
Sugerencias:
Suggerimenti:
Sugestões:
Suggesties:

&Change
&Modifier
Ä&ndern
&Cambiar
&Cambia
Al&terar
&Wijzigen

Chan&ge All
Modifier t&out
Alle ä&ndern
Cambiar t&odas
Cambia t&utto
Alterar t&odas
Alles wij&zigen

Canc&el
Annu&ler
Abbr&echen
Canc&elar
Annu&lla
Canc&elar
Annul&eren

Find Suggestions?
Chercher des suggestions ?
Vorschläge suchen?
¿Buscar sugerencias?
Cercare suggerimenti?
Procurar sugestões?
Suggesties zoeken?

Finding Suggestions...
Recherche de suggestions...
Vorschläge werden gesucht...
Buscando sugerencias...
Ricerca dei suggerimenti...
A procurar sugestões...
Suggesties worden gezocht...

Remove duplicate word
Supprimer le mot répété
Doppeltes Wort entfernen
Eliminar palabra repetida
Elimina la parola ripetuta
Remover palavra repetida
Dubbel woord verwijderen

No Suggestions.
Aucune suggestion.
Keine Vorschläge.
No hay sugerencias.
Nessun suggerimento.
Sem sugestões.
Geen suggesties.

Options...
Options...
Optionen...
Opciones...
Opzioni...
Opções...
Opties...

Undo
Défaire
Rückgängig
Deshacer
Annulla azione
Desfazer
Ongedaan maken

Loading Dictionary...
Chargement du dictionnaire...
Wörterbuch wird geladen...
Cargando el diccionario...
Caricamento del dizionario...
A carregar o dicionário...
Woordenboek wordt geladen...

Check spelling as you type
Vérifier l'orthographe pendant la frappe
Rechtschreibung während der Eingabe prüfen
Revisar la ortografía mientras escribe
Controlla l'ortografia durante la digitazione
Verificar a ortografia ao escrever
Spelling controleren tijdens het typen

Always suggest corrections
Toujours suggérer des corrections
Immer Korrekturen vorschlagen
Sugerir siempre correcciones
Suggerisci sempre correzioni
Sugerir sempre correções
Altijd correcties voorstellen

Ignore internet addresses and emails
Ignorer les adresses internet et les e-mails
Internetadressen und E-Mails ignorieren
Omitir direcciones de internet y correos electrónicos
Ignora indirizzi internet ed e-mail
Ignorar endereços de internet e e-mails
Internetadressen en e-mails negeren

Ignore words with numbers
Ignorer les mots contenant des chiffres
Wörter mit Zahlen ignorieren
Omitir palabras con números
Ignora parole con numeri
Ignorar palavras com números
Woorden met cijfers negeren

Ignore words in UPPERCASE
Ignorer les mots en MAJUSCULES
Wörter in GROSSBUCHSTABEN ignorieren
Omitir palabras en MAYÚSCULAS
Ignora parole in MAIUSCOLO
Ignorar palavras em MAIÚSCULAS
Woorden in HOOFDLETTERS negeren

Suggest from main dictionary only
Suggérer uniquement à partir du dictionnaire principal
Nur aus dem Hauptwörterbuch vorschlagen
Sugerir solo del diccionario principal
Suggerisci solo dal dizionario principale
Sugerir apenas do dicionário principal
Alleen voorstellen uit het hoofdwoordenboek

Ignore improper case (eg. ""australia"", ""tABle"")
Ignorer la casse incorrecte (ex. ""australie"", ""tABle"")
Falsche Groß-/Kleinschreibung ignorieren (z. B. ""australien"", ""tISch"")
Omitir mayúsculas incorrectas (p. ej. ""australia"", ""mESa"")
Ignora maiuscole errate (es. ""australia"", ""tAVolo"")
Ignorar maiúsculas incorretas (ex. ""austrália"", ""mESa"")
Onjuist hoofdlettergebruik negeren (bijv. ""australië"", ""tAFel"")

Basic Settings
Paramètres de base
Grundeinstellungen
Configuración básica
Impostazioni di base
Definições básicas
Basisinstellingen

Advanced Settings
Paramètres avancés
Erweiterte Einstellungen
Configuración avanzada
Impostazioni avanzate
Definições avançadas
Geavanceerde instellingen

Recheck Text
Revérifier le texte
Text erneut prüfen
Volver a revisar el texto
Ricontrolla il testo
Verificar o texto novamente
Tekst opnieuw controleren

User Dictionary...
Dictionnaire personnel...
Benutzerwörterbuch...
Diccionario del usuario...
Dizionario utente...
Dicionário do utilizador...
Gebruikerswoordenboek...

OK
OK
OK
Aceptar
OK
OK
OK

Cancel
Annuler
Abbrechen
Cancelar
Annulla
Cancelar
Annuleren

User Dictionary Contents
Contenu du dictionnaire personnel
Inhalt des Benutzerwörterbuchs
Contenido del diccionario del usuario
Contenuto del dizionario utente
Conteúdo do dicionário do utilizador
Inhoud van het gebruikerswoordenboek

User Dictionary
Dictionnaire personnel
Benutzerwörterbuch
Diccionario del usuario
Dizionario utente
Dicionário do utilizador
Gebruikerswoordenboek

Word:
Mot :
Wort:
Palabra:
Parola:
Palavra:
Woord:

Dictionary:
Dictionnaire :
Wörterbuch:
Diccionario:
Dizionario:
Dicionário:
Woordenboek:

Delete
Supprimer
Löschen
Eliminar
Elimina
Eliminar
Verwijderen

Add
Ajouter
Hinzufügen
Agregar
Aggiungi
Adicionar
Toevoegen

Add...
Ajouter...
Hinzufügen...
Agregar...
Aggiungi...
Adicionar...
Toevoegen...

Change Default
Changer le dictionnaire par défaut
Standard ändern
Cambiar predeterminado
Cambia predefinito
Alterar predefinido
Standaard wijzigen

Edit Word List...
Modifier la liste de mots...
Wortliste bearbeiten...
Editar lista de palabras...
Modifica elenco parole...
Editar lista de palavras...
Woordenlijst bewerken...

New...
Nouveau...
Neu...
Nuevo...
Nuovo...
Novo...
Nieuw...

Remove
Retirer
Entfernen
Quitar
Rimuovi
Remover
Verwijderen

Dictionary List
Liste des dictionnaires
Wörterbuchliste
Lista de diccionarios
Elenco dei dizionari
Lista de dicionários
Woordenboeklijst

Ignore All
Ignorer tout
Alle ignorieren
Omitir todas
Ignora tutto
Ignorar todas
Alles negeren

Ignore
Ignorer
Ignorieren
Omitir
Ignora
Ignorar
Negeren

Check Spelling
Vérifier l'orthographe
Rechtschreibung prüfen
Revisar ortografía
Controlla ortografia
Verificar ortografia
Spelling controleren

The Spelling Check Is Complete.
La vérification orthographique est terminée.
Die Rechtschreibprüfung ist abgeschlossen.
La revisión ortográfica ha finalizado.
Il controllo ortografico è completato.
A verificação ortográfica está concluída.
De spellingcontrole is voltooid.

No Spelling Errors In Text.
Aucune faute d'orthographe dans le texte.
Keine Rechtschreibfehler im Text.
No hay errores ortográficos en el texto.
Nessun errore ortografico nel testo.
Não há erros ortográficos no texto.
Geen spelfouten in de tekst.

Adding...
Ajout...
Wird hinzugefügt...
Agregando...
Aggiunta in corso...
A adicionar...
Bezig met toevoegen...

Change To:
Remplacer par :
Ändern in:
Cambiar a:
Cambia in:
Alterar para:
Wijzigen in:

Change
Modifier
Ändern
Cambiar
Cambia
Alterar
Wijzigen

Change All
Modifier tout
Alle ändern
Cambiar todas
Cambia tutto
Alterar todas
Alles wijzigen

Finish
Terminer
Fertig
Terminar
Fine
Concluir
Voltooien

Resume Editing
Reprendre la modification
Bearbeitung fortsetzen
Reanudar la edición
Riprendi la modifica
Retomar a edição
Bewerken hervatten
";
    }
}
