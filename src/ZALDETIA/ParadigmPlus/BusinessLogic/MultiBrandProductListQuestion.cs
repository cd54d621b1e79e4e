/*
 * Merges per-brand questions and answers into one list. Items whose backend names match, ignoring
 * case under the invariant culture, become a single entry that keeps each brand's original object
 * next to its brand id. Build the list by calling AddBrand on MultiBrandProductListQuestionList
 * once per brand; it merges each question and, through that question, its answers. Then call
 * SortAfterAddingBrands once to order the questions and their answers. Display values of a merged
 * entry come from the first brand added, so the order in which brands are added decides what is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
	/// <summary>
	/// Adapts questions from multiple brands into a single unified list of questions.
	/// </summary>
	public class MultiBrandProductListQuestionList : IReadOnlyList<MultiBrandProductListQuestion>
	{
		/// <summary>
		/// Merged questions, kept in insertion order until SortAfterAddingBrands runs.
		/// </summary>
		private List<MultiBrandProductListQuestion> _list;

		public MultiBrandProductListQuestionList()
		{
			_list = new List<MultiBrandProductListQuestion>();
		}

		public void AddQuestion(MultiBrandProductListQuestion question)
		{
			_list.Add(question);
		}

		/// <summary>
		/// Each brand question is matched by a linear search on backend name, so "Color" and
		/// "COLOR" merge into one entry; a question with no match becomes a new entry appended at
		/// the end.
		/// </summary>
		public void AddBrand(QuestionList questions, int brandId, string configuratorImagesRelativePath)
		{
			foreach (Question brandQuestion in questions)
			{
				MultiBrandProductListQuestion multiBrandQuestion = _list.FirstOrDefault(x =>
					string.Equals(x.BackendName, brandQuestion.BackendName, StringComparison.InvariantCultureIgnoreCase));

				if (multiBrandQuestion == null)
				{
					_list.Add(new MultiBrandProductListQuestion(brandQuestion, brandId, configuratorImagesRelativePath));
				}
				else
				{
					multiBrandQuestion.AddBrand(brandQuestion, brandId, configuratorImagesRelativePath);
				}
			}
		}

		/// <summary>
		/// Sorts by DisplayOrder, breaking ties with a culture-sensitive DisplayName comparison,
		/// and then sorts each question's answers the same way. Entries appended by a later
		/// AddBrand call are not put in order, so this belongs after the last brand is added.
		/// </summary>
		public void SortAfterAddingBrands()
		{
			_list.Sort((x, y) =>
                    {
                        int result = x.DisplayOrder.CompareTo(y.DisplayOrder);
                        if (result != 0)
                            return result;

                        return string.Compare(x.DisplayName, y.DisplayName);
                    });

            foreach (MultiBrandProductListQuestion question in _list)
                question.Answers.SortAfterAddingBrands();
        }

		public MultiBrandProductListQuestion this[int index]
		{
			get { return _list[index]; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public IEnumerator<MultiBrandProductListQuestion> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <summary>
		/// A brandId of zero or more pairs that brand's own backend names and skips pairs where the
		/// brand lacks the question or the answer. A negative id pairs the merged names for every
		/// answer. For example, a question held by brands 1 and 2 with an answer only in brand 1
		/// yields no pair for that answer with id 2, and one pair with id -1.
		/// </summary>
		public IReadOnlyList<ProductListSelectedAnswer> GetQuestionAnswerNames(int currentBrandId)
		{
			List<ProductListSelectedAnswer> questionAnswerNames = new List<ProductListSelectedAnswer>();

			foreach (MultiBrandProductListQuestion question in this)
			{
				foreach (MultiBrandProductListAnswer answer in question.Answers)
				{
					if (currentBrandId >= 0)
					{
						Question q =  question.GetBrandQuestion(currentBrandId);
						Answer a = answer.GetBrandAnswer(currentBrandId);
						if (q != null && a != null)
							questionAnswerNames.Add(new ProductListSelectedAnswer() { AnswerBackendName = a.BackendName, QuestionBackendName = q.BackendName });
					}
					else
						questionAnswerNames.Add(new ProductListSelectedAnswer() { AnswerBackendName = answer.BackendName, QuestionBackendName = question.BackendName });
				}
			}

			return questionAnswerNames.AsReadOnly();
		}
	}

	/// <summary>
	/// Adapts answers from multiple brands into a single unified list of answers.
	/// </summary>
	public class MultiBrandProductListAnswerList : IReadOnlyList<MultiBrandProductListAnswer>
	{
		private List<MultiBrandProductListAnswer> _list;

		public MultiBrandProductListAnswerList()
		{
			_list = new List<MultiBrandProductListAnswer>();
		}

		public void AddAnswer(MultiBrandProductListAnswer answer)
		{
			_list.Add(answer);
		}

		/// <summary>
		/// Uses the same backend-name merge rule as the question list, applied to one question's
		/// answers.
		/// </summary>
		public void AddBrand(AnswerList answers, int brandId, string configuratorImagesRelativePath)
		{
			foreach (Answer brandAnswer in answers)
			{
				MultiBrandProductListAnswer multiBrandAnswer = _list.FirstOrDefault(x =>
					string.Equals(x.BackendName, brandAnswer.BackendName, StringComparison.InvariantCultureIgnoreCase));

				if (multiBrandAnswer == null)
				{
					_list.Add(new MultiBrandProductListAnswer(brandAnswer, brandId, configuratorImagesRelativePath));
				}
				else
				{
					multiBrandAnswer.AddBrand(brandAnswer, brandId, configuratorImagesRelativePath);
				}
			}
		}

		public void SortAfterAddingBrands()
		{
			_list.Sort((x, y) =>
			{
				int result = x.DisplayOrder.CompareTo(y.DisplayOrder);
				if (result != 0)
					return result;

				return string.Compare(x.DisplayName, y.DisplayName);
			});
		}

		public MultiBrandProductListAnswer this[int index]
		{
			get { return _list[index]; }
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public IEnumerator<MultiBrandProductListAnswer> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	public class MultiBrandProductListQuestion
	{
		/// <summary>
		/// Parallel to _brandIds: index i in both lists belongs to the same brand, so they must
		/// always be added to together.
		/// </summary>
		private List<Question> _questions;
		private List<int> _brandIds;
		private string _configuratorImagesRelativePath;

		public MultiBrandProductListQuestion()
		{
			Answers = new MultiBrandProductListAnswerList();
			_questions = new List<Question>();
			_brandIds = new List<int>();
		}

		public MultiBrandProductListQuestion(Question question, int brandId, string configuratorImagesRelativePath)
			: this()
		{
			AddBrand(question, brandId, configuratorImagesRelativePath);
		}

		public void AddBrand(Question question, int brandId, string configuratorImagesRelativePath)
		{
			AddBrand(question, brandId, true, configuratorImagesRelativePath);
		}

		/// <summary>
		/// Only the first brand's images path is kept for the question; every path is still passed
		/// on to the answers. If includeAnswers is false, this brand's answers are not merged in.
		/// </summary>
		public void AddBrand(Question question, int brandId, bool includeAnswers, string configuratorImagesRelativePath)
		{
			if (_questions.Count == 0)
				_configuratorImagesRelativePath = configuratorImagesRelativePath;

			_questions.Add(question);
			_brandIds.Add(brandId);

            if (includeAnswers)
                Answers.AddBrand(question.Answers, brandId, configuratorImagesRelativePath);
		}

		/// <summary>
		/// Returns the first question stored for brandId, or null if that brand was never added. If
		/// a brand id was added twice, the later entry cannot be reached.
		/// </summary>
		public Question GetBrandQuestion(int brandId)
		{
			int index = _brandIds.IndexOf(brandId);

			if (index >= 0)
				return _questions[index];

			return null;
		}

		/// <summary>
		/// Rebuilds the entry by replaying the stored brands in order instead of copying it. When
		/// answers are included, they are merged again from each question's Answers, so they come
		/// back unsorted and with AssociatedTileCount at zero.
		/// </summary>
		public MultiBrandProductListQuestion Clone(bool includeAnswers)
		{
			MultiBrandProductListQuestion multiBrandProductListQuestion = new MultiBrandProductListQuestion();

			for (int i = 0; i < _questions.Count; ++i)
				multiBrandProductListQuestion.AddBrand(_questions[i], _brandIds[i], includeAnswers, _configuratorImagesRelativePath);

			return multiBrandProductListQuestion;
		}

		public MultiBrandProductListAnswerList Answers { get; private set; }

		/// <summary>
		/// These read the first brand's question. On an entry made with the parameterless
		/// constructor and never given a brand, the list indexer throws.
		/// </summary>
		public int DisplayOrder { get { return _questions[0].QuestionOrder; } }
		public string BackendName { get { return _questions[0].BackendName; } }
		public string DisplayName { get { return _questions[0].DisplayName; } }
		public string InfoLinkURL { get { return _questions[0].InfoLinkURL; } }
        public string ConfiguratorImagesRelativePath { get { return _configuratorImagesRelativePath; } }
        public string HelpText { get { return _questions[0].MarketingText; } }
	}

	public class MultiBrandProductListAnswer
	{
		/// <summary>
		/// Parallel to _brandIds by index, in the same way as in MultiBrandProductListQuestion.
		/// </summary>
		private List<Answer> _answers;
		private List<int> _brandIds;
		private string _configuratorImagesRelativePath;

		public MultiBrandProductListAnswer(Answer answer, int brandId, string configuratorImagesRelativePath)
		{
			_answers = new List<Answer>();
			_brandIds = new List<int>();
			AddBrand(answer, brandId, configuratorImagesRelativePath);
		}

		public void AddBrand(Answer answer, int brandId, string configuratorImagesRelativePath)
		{
			// Keeps the images path of the first brand only; later paths are ignored.
			if (_answers.Count == 0)
				_configuratorImagesRelativePath = configuratorImagesRelativePath;

			_answers.Add(answer);
			_brandIds.Add(brandId);
		}

		public Answer GetBrandAnswer(int brandId)
		{
			int index = _brandIds.IndexOf(brandId);

			if (index >= 0)
				return _answers[index];

			return null;
		}

		/// <summary>
		/// Like the other display values, this comes from the first brand's answer and is what the
		/// answer list sorts on.
		/// </summary>
		public int DisplayOrder { get { return _answers[0].Order; } }

		public string BackendName { get { return _answers[0].BackendName; } }
		public string DisplayName { get { return _answers[0].DisplayName; } }
		public string InfoLinkURL { get { return _answers[0].InfoLinkURL; } }
        public string ConfiguratorImagesRelativePath { get { return _configuratorImagesRelativePath; } }
        public string HelpText { get { return _answers[0].HoverText; } }
		public string HelpImage { get { return _answers[0].HelpImage; } }
		/// <summary>
		/// Set by callers and not derived from the brand answers; it starts at zero.
		/// </summary>
		public int AssociatedTileCount { get; set; }
	}
}
