using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using ralbeVia.Translation;
using Xunit;

namespace draraRia.Tests
{
    public class TranslationTests
    {
        /// <summary>
        /// An entry assembly holding only the translation resource: TranslationHelper loads every
        /// referenced assembly, and the WPF ones do not load under Mono.
        /// </summary>
        private static Assembly CompileTranslationAssembly()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var resource = Path.Combine(folder, "Translation.de-test.txt");
            // the line without '=' is logged to c:\temp, which a machine may lack: loading goes on
            File.WriteAllText(resource, "/ translations for the tests\nTranslationTests.Caption=Beschriftung\na line without an equals sign\nGreeting=Hallo\\nWelt\n");
            var parameters = new CompilerParameters { OutputAssembly = Path.Combine(folder, "Translations.dll") };
            parameters.EmbeddedResources.Add(resource);
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, "class Translations { }");
            Assert.False(result.Errors.HasErrors);
            return result.CompiledAssembly;
        }

        [Fact]
        public void TranslationResourceOverridesTheDefaultText()
        {
            TranslationHelper.Init(CompileTranslationAssembly());
            TranslationHelper.Instance().SetLanguage("de-test");

            Assert.Equal("Beschriftung", TranslationHelper.TranslateText("TranslationTests.Caption", "Caption"));
            // a class-prefixed key falls back to the bare key
            Assert.Equal("Hallo\nWelt", TranslationHelper.TranslateText("OtherView.Greeting", "Hello"));
            Assert.Equal("Default\ttext", TranslationHelper.TranslateText("OtherView.Missing", "Default\\ttext"));
        }
    }
}
