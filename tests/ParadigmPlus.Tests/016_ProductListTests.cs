/*
 * Checks that the product-list question view model reports as selected only the questions that
 * have ticked answers, each trimmed to those answers, while the source questions keep all of
 * theirs.
 */
using System.Linq;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.DECGraphic.ProductList;

namespace ParadigmPlus.Tests
{
    public class ProductListTests
    {
        /// <summary>
        /// Wraps a new question in the multi-brand type and gives each answer the same backend and
        /// display name. Each answer's Order is its position, so "Vinyl", "Wood", "Fiberglass" get
        /// orders 0, 1 and 2.
        /// </summary>
        private static MultiBrandProductListQuestion Question(string name, params string[] answers)
        {
            var q = new Question(name) { BackendName = name, Answers = new AnswerList() };
            for (int i = 0; i < answers.Length; i++)
                q.Answers.Add(new Answer { BackendName = answers[i], DisplayName = answers[i], Order = i });
            return new MultiBrandProductListQuestion(q, 1, "");
        }

        // Job: product-list picker filtering. Only questions with a ticked answer are selected, each
        // with only its ticked answers; the questions shown keep all their answers.
        [Fact]
        public void SelectedQuestionsHoldOnlyTickedAnswers()
        {
            var source = new MultiBrandProductListQuestionList();
            source.AddQuestion(Question("Material", "Vinyl", "Wood", "Fiberglass"));
            source.AddQuestion(Question("Style", "Casement", "Awning"));
            var questions = new ProductListQuestionListViewModel(source);

            // Nothing is ticked yet, so the selection starts empty.
            Assert.Equal(0, questions.SelectedQuestions.Count);
            questions[0].Answers[0].IsChecked = true;
            questions[0].Answers[2].IsChecked = true;

            var selected = questions.SelectedQuestions;
            Assert.Single(selected);
            Assert.Equal("Material", selected[0].BackendName);
            Assert.Equal(new[] { "Vinyl", "Fiberglass" }, selected[0].Answers.Select(a => a.BackendName));
            // The source question still has all three answers, so building the selection must not
            // remove the unticked answer from the question it came from.
            Assert.Equal(3, source[0].Answers.Count);
        }
    }
}
