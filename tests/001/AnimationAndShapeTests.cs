extern alias Part1;
using System;
using System.Collections;
using System.Reflection;
using Spire.Presentation.Drawing;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// A preset shape's adjust values (ArrowShape, the ellipse ribbon) and the selector chains of AttributeParser's
	// style rules.
	public class AnimationAndShapeTests
	{
		private static ShapeContext Frame(float width, float height)
		{
			return new ShapeContext(new GraphicFrame(0d, 0d, width, height, false, false, 0f), null, null, null, null);
		}

		[Fact]
		public void Ellipse_ribbon_takes_its_inner_depth_from_the_third_adjust_value()
		{
			// 100 x 100 frame, adj1 25000, adj2 50000: the text box ends at y3 + (h - dy2), y3 = f1 * 18.75 + dy2 - dy1,
			// dy1 = h * adj3 / 100000, f1 = 4 * dy1 / w.
			ShapeBase3 ribbon = new Part1::ArrowShape(Frame(100f, 100f));
			Assert.Equal(96.875d, ribbon.GetPath().TextBox.Bottom, 3);

			ribbon.Adjustments().Set("adj3", 0d);
			Assert.Equal(100d, ribbon.GetPath().TextBox.Bottom, 3);
		}

		private static readonly Type RuleSetType = typeof(AttributeParser).GetNestedType("RuleSet", BindingFlags.NonPublic);

		private static object Rule(string name, params string[] keys)
		{
			return Activator.CreateInstance(RuleSetType.GetNestedType("PatternRule"), name, null, null, keys);
		}

		private static bool Matches(string[] chain, params string[] frames)
		{
			Type ruleType = RuleSetType.GetNestedType("PatternRule");
			Array steps = Array.CreateInstance(ruleType.MakeArrayType(), chain.Length);
			for (int i = 0; i < chain.Length; i++)
			{
				Array step = Array.CreateInstance(ruleType, 1);
				step.SetValue(Rule(chain[i]), 0);
				steps.SetValue(step, i);
			}
			object pattern = Activator.CreateInstance(RuleSetType.GetNestedType("PatternChain"), steps, new bool[chain.Length]);
			ArrayList path = new ArrayList();
			ArrayList history = new ArrayList();
			foreach (string frame in frames)
			{
				path.Add(new AttributeParser.ParseFrame(frame, new Hashtable()));
				history.Add(null);
			}
			return (bool)pattern.GetType().GetMethod("MatchAll").Invoke(pattern, new object[] { path, history });
		}

		[Fact]
		public void Selector_chain_matches_when_every_step_finds_an_ancestor()
		{
			Assert.True(Matches(new[] { "p" }, "body", "p"));
			Assert.True(Matches(new[] { "div", "p" }, "body", "div", "p"));
			Assert.False(Matches(new[] { "ul", "div", "li", "p" }, "body", "span", "li", "p"));
		}

		[Fact]
		public void Attribute_selector_compares_the_attribute_with_its_value()
		{
			MethodInfo matches = RuleSetType.GetNestedType("PatternRule").GetMethod("Matches");
			object rule = Rule("p", "class", "note");
			Hashtable note = new Hashtable();
			note["class"] = "note";
			Hashtable other = new Hashtable();
			other["class"] = "other";
			Assert.True((bool)matches.Invoke(rule, new object[] { new AttributeParser.ParseFrame("p", note) }));
			Assert.False((bool)matches.Invoke(rule, new object[] { new AttributeParser.ParseFrame("p", other) }));
		}

		private class TextCollector : HtmlParser
		{
			internal readonly System.Text.StringBuilder Text = new System.Text.StringBuilder();

			internal override void OnText(string text) { Text.Append(text); }

			internal override void OnOtherText(string text) { Text.Append(text); }

			internal override void OnStartTag(string tagName, IDictionary attributes) { }

			internal override void OnEndTag(string tagName) { }
		}

		[Fact]
		public void Named_entities_that_differ_only_in_case_decode_to_their_own_letters()
		{
			TextCollector parser = new TextCollector();
			char[] html = "&Aacute;&aacute;&Delta;&delta;".ToCharArray();
			parser.Parse(html, 0, html.Length);
			Assert.Equal("\u00C1\u00E1\u0394\u03B4", parser.Text.ToString());
		}
	}
}
