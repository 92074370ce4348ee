/*
 * Parses a tokenized spreadsheet formula by recursive descent and builds a tree of FormulaNode
 * values through FormulaNodeFactory. Parse checks the first token, descends through one method per
 * precedence level down to ParsePrimary, and then requires token type 1 to follow. The methods
 * pass results through the inherited session field rather than return values: each method other
 * than ParseArray clears session on entry, and each method other than Parse leaves its finished
 * subtree there. A caller must read session right after each call, because the next call clears
 * it. Syntax errors are thrown as plain Exception objects built by CreateError.
 */
using System;
using Spire.Spreadsheet.Forms;

/// <summary>
/// Lookup, Fetch, ExpectEqual and the session field come from AssertionBase. Here Lookup(1) gives
/// the type of the next token, and Fetch(1) gives that token as a LabeledValue before ExpectEqual
/// is called with the same type.
/// </summary>
internal class FormulaParser : AssertionBase
{
    public FormulaParser(FormulaTokenizer tokenizer)
      : base(tokenizer)
    {
    }

    /// <summary>
    /// Entry point. The parsed tree stays in session once this returns, because Parse sets nothing
    /// after ParseExpression.
    /// </summary>
    public void Parse()
    {
      session = null;
      // The start tokens accepted here are the same set ParseArguments accepts, so a formula and
      // an argument can begin the same way.
      int type = Lookup(1);
      switch (type)
      {
        // A leading token of type 7 is allowed and skipped, so the formula may start either with
        // it or directly with an operand or prefix token.
        case 7:
          ExpectEqual(7);
          break;
        case 4:
        case 5:
        case 14:
        case 15:
        case 20:
        case 21:
        case 22:
        case 24:
        case 26:
        case 27:
        case 28:
        case 39:
          break;
        default:
          // Any other first token fails with message key 0, followed by the label of the token
          // that caused it.
          throw CreateError(0);
      }
      // Example with token types 20,14,20,16,20,1: ParseExpression descends to ParsePrimary for
      // the first 20. ParseMultiplicative then sees 14 and returns, and ParseAdditive takes the 14
      // and parses 20,16,20 as one multiplicative operand, so 16 binds tighter than 14.
      ParseExpression();
      // Requiring type 1 after the expression rejects input that has tokens left over.
      ExpectEqual(1);
    }

    /// <summary>
    /// Builds the error text from the message resource for key and the label of the token that
    /// would be read next.
    /// </summary>
    private Exception CreateError(int key)
    {
      return new Exception(HeaderClickEventHandler.GetString("", key) + Fetch(1));
    }

    /// <summary>
    /// Top level of the binary chain. Token types 7 to 12 share one loop, so they have equal
    /// precedence and bind more loosely than every level below.
    /// </summary>
    private void ParseExpression()
    {
      session = null;
      FormulaNode node = null;
      ParseConcatenation();
      // Joins the first operand, taken from session, onto a null node, so the chain starts from
      // the operand alone.
      node = FormulaNodeFactory.JoinAsChild(node, session);
      int type = Lookup(1);
      while (type >= 7 && type <= 12)
      {
        // The operator node is created from the current token before ExpectEqual moves on, so the
        // node keeps that token's label.
        FormulaNode operatorNode = FormulaNodeFactory.CreateNode(Fetch(1));
        node = FormulaNodeFactory.AttachNode(node, operatorNode);
        ExpectEqual(type);
        // ParseConcatenation clears session, so the right operand must be read on the next line
        // before any other parse call.
        ParseConcatenation();
        node = FormulaNodeFactory.JoinAsChild(node, session);
        type = Lookup(1);
      }
      // Publishes the finished chain. Without this, session would still hold only the last
      // operand.
      session = node;
    }

    /// <summary>
    /// The next level below ParseExpression. Only token type 13 repeats here.
    /// </summary>
    private void ParseConcatenation()
    {
      session = null;
      FormulaNode node = null;
      ParseAdditive();
      node = FormulaNodeFactory.JoinAsChild(node, session);
      int type = Lookup(1);
      // The loop stops at any other token, and the caller decides whether that token is valid.
      while (type == 13)
      {
        FormulaNode operatorNode = FormulaNodeFactory.CreateNode(Fetch(1));
        node = FormulaNodeFactory.AttachNode(node, operatorNode);
        ExpectEqual(type);
        ParseAdditive();
        node = FormulaNodeFactory.JoinAsChild(node, session);
        type = Lookup(1);
      }
      session = node;
    }

    /// <summary>
    /// Token types 14 and 15 act as binary operators at this level. ParseUnary handles them when
    /// they appear before an operand.
    /// </summary>
    private void ParseAdditive()
    {
      session = null;
      FormulaNode node = null;
      ParseMultiplicative();
      node = FormulaNodeFactory.JoinAsChild(node, session);
      int type = Lookup(1);
      // Operands come from ParseMultiplicative, so types 16 and 17 are grouped before 14 or 15 are
      // applied.
      while (type == 14 || type == 15)
      {
        FormulaNode operatorNode = FormulaNodeFactory.CreateNode(Fetch(1));
        node = FormulaNodeFactory.AttachNode(node, operatorNode);
        ExpectEqual(type);
        ParseMultiplicative();
        node = FormulaNodeFactory.JoinAsChild(node, session);
        type = Lookup(1);
      }
      session = node;
    }

    /// <summary>
    /// Operands come from ParsePower, so type 18 binds tighter than 16 and 17.
    /// </summary>
    private void ParseMultiplicative()
    {
      session = null;
      FormulaNode node = null;
      ParsePower();
      node = FormulaNodeFactory.JoinAsChild(node, session);
      int type = Lookup(1);
      // Once the operator is attached, each pass joins the next ParsePower result from session.
      while (type == 16 || type == 17)
      {
        FormulaNode operatorNode = FormulaNodeFactory.CreateNode(Fetch(1));
        node = FormulaNodeFactory.AttachNode(node, operatorNode);
        ExpectEqual(type);
        ParsePower();
        node = FormulaNodeFactory.JoinAsChild(node, session);
        type = Lookup(1);
      }
      session = node;
    }

    /// <summary>
    /// Type 18 repeats in a loop like the levels above it, and its operands come from ParsePercent.
    /// </summary>
    private void ParsePower()
    {
      session = null;
      FormulaNode node = null;
      ParsePercent();
      node = FormulaNodeFactory.JoinAsChild(node, session);
      int type = Lookup(1);
      while (type == 18)
      {
        FormulaNode operatorNode = FormulaNodeFactory.CreateNode(Fetch(1));
        node = FormulaNodeFactory.AttachNode(node, operatorNode);
        ExpectEqual(type);
        ParsePercent();
        node = FormulaNodeFactory.JoinAsChild(node, session);
        type = Lookup(1);
      }
      session = node;
    }

    /// <summary>
    /// Applies at most one postfix token of type 19 to a unary operand. A second 19 in a row falls
    /// into the error branch.
    /// </summary>
    private void ParsePercent()
    {
      session = null;
      FormulaNode node = null;
      ParseUnary();
      node = FormulaNodeFactory.JoinAsChild(node, session);
      int type = Lookup(1);
      switch (type)
      {
        // The postfix operator node is attached to the operand that is already joined in node.
        case 19:
          FormulaNode operatorNode = FormulaNodeFactory.CreateNode(Fetch(1));
          node = FormulaNodeFactory.AttachNode(node, operatorNode);
          ExpectEqual(19);
          break;
        // These are the tokens allowed to follow an operand: the end token, the binary operator
        // types, 23 and the separator 29. Checking them here reports a misplaced token with key 1
        // instead of failing deeper up the chain.
        case 1:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11:
        case 12:
        case 13:
        case 14:
        case 15:
        case 16:
        case 17:
        case 18:
        case 23:
        case 29:
          break;
        default:
          throw CreateError(1);
      }
      session = node;
    }

    /// <summary>
    /// Handles a single optional prefix token of type 14 or 15 in front of a primary. A second
    /// prefix falls into the error branch with key 19, because only ParsePrimary is called after
    /// it.
    /// </summary>
    private void ParseUnary()
    {
      session = null;
      FormulaNode node = null;
      int type = Lookup(1);
      switch (type)
      {
        case 14:
        case 15:
          LabeledValue token = Fetch(1);
          // The node kind depends on the prefix token: type 14 becomes kind 35 and type 15 becomes
          // kind 36. The node keeps the token's label.
          int kind = 36;
          if (type == 14)
            kind = 35;
          node = FormulaNodeFactory.CreateNamedNode(kind, token.GetLabel());
          ExpectEqual(type);
          ParsePrimary();
          // The prefix node and the primary from session are combined into one chain. This must
          // happen right after ParsePrimary, before anything clears session.
          node = FormulaNodeFactory.CreateChain(new FormulaNode[] { node, session });
          break;
        // Without a prefix, the primary subtree is passed up unchanged.
        case 4:
        case 5:
        case 20:
        case 21:
        case 22:
        case 24:
        case 26:
        case 27:
        case 28:
        case 39:
          ParsePrimary();
          node = session;
          break;
        default:
          throw CreateError(19);
      }
      session = node;
    }

    /// <summary>
    /// Parses one operand. The structure follows the first token type, and several cases look one
    /// or two tokens ahead before choosing the node kind.
    /// </summary>
    private void ParsePrimary()
    {
      session = null;
      FormulaNode node = null;
      FormulaNode item;
      FormulaNode arguments;
      LabeledValue token;
      string first;
      string second;
      string third;
      int type = Lookup(1);
      switch (type)
      {
        // A type 4 or 5 token becomes a leaf. If a 22 follows, it is instead read as a call: its
        // arguments are parsed up to 23, and a kind 37 node with the token's label leads a chain
        // over the argument list.
        case 4:
        case 5:
          token = Fetch(1);
          item = FormulaNodeFactory.CreateNode(token);
          node = FormulaNodeFactory.JoinAsChild(node, item);
          ExpectEqual(type);
          switch (Lookup(1))
          {
            case 22:
              ExpectEqual(22);
              ParseArguments();
              arguments = session;
              ExpectEqual(23);
              item = FormulaNodeFactory.CreateNamedNode(37, token.GetLabel());
              node = FormulaNodeFactory.CreateChain(new FormulaNode[] { item, arguments });
              break;
            // With no 22 after it, the leaf stands alone, provided the next token may follow an
            // operand.
            case 1:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 23:
            case 29:
              break;
            default:
              throw CreateError(12);
          }
          break;
        // Types 20 and 21 are single-token leaves and are not checked further here.
        case 20:
        case 21:
          item = FormulaNodeFactory.CreateNode(Fetch(1));
          node = FormulaNodeFactory.JoinAsChild(node, item);
          ExpectEqual(type);
          break;
        // A nested expression between 22 and 23 is passed through as it is, with no node added for
        // the enclosing tokens.
        case 22:
          ExpectEqual(type);
          ParseExpression();
          node = FormulaNodeFactory.JoinAsChild(node, session);
          ExpectEqual(23);
          break;
        // A type 24 token becomes a leaf, unless a 25 follows.
        case 24:
          token = Fetch(1);
          node = FormulaNodeFactory.CreateNode(token);
          first = token.GetLabel();
          ExpectEqual(type);
          switch (Lookup(1))
          {
            // After 25, the second endpoint may be type 24 or 26. The node is replaced by a kind 6
            // node whose label is both labels joined with the key 12 string, so with labels a and
            // b it becomes a, separator, b.
            case 25:
              ExpectEqual(25);
              switch (Lookup(1))
              {
                case 24:
                  second = Fetch(1).GetLabel();
                  ExpectEqual(24);
                  break;
                case 26:
                  second = Fetch(1).GetLabel();
                  ExpectEqual(26);
                  break;
                default:
                  throw CreateError(12);
              }
              node = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.GetString("", 12) + second);
              break;
            case 1:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 23:
            case 29:
              break;
            default:
              throw CreateError(12);
          }
          break;
        // A type 26 token has three outcomes. A following 22 makes it a call, as with types 4 and
        // 5. A following 25 makes a kind 6 span like the type 24 case. Otherwise it becomes a kind
        // 38 node holding its own label.
        case 26:
          token = Fetch(1);
          first = token.GetLabel();
          ExpectEqual(type);
          switch (Lookup(1))
          {
            case 22:
              ExpectEqual(22);
              ParseArguments();
              arguments = session;
              ExpectEqual(23);
              item = FormulaNodeFactory.CreateNamedNode(37, token.GetLabel());
              node = FormulaNodeFactory.CreateChain(new FormulaNode[] { item, arguments });
              break;
            // This branch joins the kind 6 node onto a null node instead of replacing a leaf,
            // because no leaf was created for type 26.
            case 25:
              ExpectEqual(25);
              switch (Lookup(1))
              {
                case 24:
                  second = Fetch(1).GetLabel();
                  ExpectEqual(24);
                  break;
                case 26:
                  second = Fetch(1).GetLabel();
                  ExpectEqual(26);
                  break;
                default:
                  throw CreateError(12);
              }
              item = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.GetString("", 12) + second);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            case 1:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 23:
            case 29:
              item = FormulaNodeFactory.CreateNamedNode(38, first);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            default:
              throw CreateError(12);
          }
          break;
        // A type 27 token must be followed by 24, 26 or 28. The labels are joined with the key 12
        // string into a kind 6 node, or into a kind 38 node when 27 and 26 appear with no 25 after
        // them.
        case 27:
          first = Fetch(1).GetLabel();
          ExpectEqual(type);
          switch (Lookup(1))
          {
            case 24:
              second = Fetch(1).GetLabel();
              ExpectEqual(24);
              // After 27 and 24, a 25 is required through ExpectEqual rather than being optional.
              ExpectEqual(25);
              switch (Lookup(1))
              {
                case 24:
                  third = Fetch(1).GetLabel();
                  ExpectEqual(24);
                  break;
                case 26:
                  third = Fetch(1).GetLabel();
                  ExpectEqual(26);
                  break;
                default:
                  throw CreateError(12);
              }
              item = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.GetString("", 12) + second + HeaderClickEventHandler.GetString("", 12) + third);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            case 26:
              second = Fetch(1).GetLabel();
              ExpectEqual(26);
              switch (Lookup(1))
              {
                case 25:
                  ExpectEqual(25);
                  switch (Lookup(1))
                  {
                    case 24:
                      third = Fetch(1).GetLabel();
                      ExpectEqual(24);
                      break;
                    case 26:
                      third = Fetch(1).GetLabel();
                      ExpectEqual(26);
                      break;
                    default:
                      throw CreateError(12);
                  }
                  item = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.GetString("", 12) + second + HeaderClickEventHandler.GetString("", 12) + third);
                  node = FormulaNodeFactory.JoinAsChild(node, item);
                  break;
                case 1:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 23:
                case 29:
                  item = FormulaNodeFactory.CreateNamedNode(38, first + HeaderClickEventHandler.GetString("", 12) + second);
                  node = FormulaNodeFactory.JoinAsChild(node, item);
                  break;
                default:
                  throw CreateError(12);
              }
              break;
            // The pair 27 then 28 makes a kind 6 node with no third label.
            case 28:
              second = Fetch(1).GetLabel();
              ExpectEqual(28);
              item = FormulaNodeFactory.CreateNamedNode(6, first + HeaderClickEventHandler.GetString("", 12) + second);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            default:
              throw CreateError(12);
          }
          break;
        // A type 28 token may stand alone as a kind 38 node or combine with a following 24, 26 or
        // 28. In the pairs built from two labels, first and second are joined directly with no
        // separator string.
        case 28:
          first = Fetch(1).GetLabel();
          ExpectEqual(type);
          switch (Lookup(1))
          {
            case 24:
              second = Fetch(1).GetLabel();
              ExpectEqual(24);
              ExpectEqual(25);
              switch (Lookup(1))
              {
                case 24:
                  third = Fetch(1).GetLabel();
                  ExpectEqual(24);
                  break;
                case 26:
                  third = Fetch(1).GetLabel();
                  ExpectEqual(26);
                  break;
                default:
                  throw CreateError(12);
              }
              item = FormulaNodeFactory.CreateNamedNode(6, first + second + HeaderClickEventHandler.GetString("", 12) + third);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            case 26:
              second = Fetch(1).GetLabel();
              ExpectEqual(26);
              switch (Lookup(1))
              {
                case 25:
                  ExpectEqual(25);
                  switch (Lookup(1))
                  {
                    case 24:
                      third = Fetch(1).GetLabel();
                      ExpectEqual(24);
                      break;
                    case 26:
                      third = Fetch(1).GetLabel();
                      ExpectEqual(26);
                      break;
                    default:
                      throw CreateError(12);
                  }
                  item = FormulaNodeFactory.CreateNamedNode(6, first + second + HeaderClickEventHandler.GetString("", 12) + third);
                  node = FormulaNodeFactory.JoinAsChild(node, item);
                  break;
                case 1:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 23:
                case 29:
                  item = FormulaNodeFactory.CreateNamedNode(38, first + second);
                  node = FormulaNodeFactory.JoinAsChild(node, item);
                  break;
                default:
                  throw CreateError(12);
              }
              item = FormulaNodeFactory.CreateNamedNode(38, first);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            case 28:
              second = Fetch(1).GetLabel();
              ExpectEqual(28);
              item = FormulaNodeFactory.CreateNamedNode(38, first + second);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            case 1:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 23:
            case 29:
              item = FormulaNodeFactory.CreateNamedNode(38, first);
              node = FormulaNodeFactory.JoinAsChild(node, item);
              break;
            default:
              throw CreateError(12);
          }
          break;
        // An array literal is parsed between tokens 39 and 40. ParseArray leaves the 40 for this
        // ExpectEqual.
        case 39:
          ExpectEqual(39);
          ParseArray();
          node = FormulaNodeFactory.JoinAsChild(node, session);
          ExpectEqual(40);
          break;
        default:
          throw CreateError(12);
      }
      session = node;
    }

    /// <summary>
    /// Parses a comma-style list for a call. An immediate 23 gives an empty list with session null,
    /// and the caller consumes that 23.
    /// </summary>
    private void ParseArguments()
    {
      session = null;
      FormulaNode node = null;
      switch (Lookup(1))
      {
        case 23:
          break;
        case 4:
        case 5:
        case 14:
        case 15:
        case 20:
        case 21:
        case 22:
        case 24:
        case 26:
        case 27:
        case 28:
        case 39:
          ParseExpression();
          node = FormulaNodeFactory.JoinAsChild(node, session);
          // Each further expression after a type 29 separator is joined as a sibling of the
          // previous one, so the arguments form one flat sequence under a single start node.
          while (Lookup(1) == 29)
          {
            ExpectEqual(29);
            ParseExpression();
            node = FormulaNodeFactory.JoinAsSibling(node, session);
          }
          break;
        default:
          throw CreateError(5);
      }
      session = node;
    }

    /// <summary>
    /// Builds an array as rows of kind 42 nodes. Each element goes into the current row, and a type
    /// 41 separator starts a new row as a sibling. Unlike the other methods, this one does not
    /// clear session first: it sets session to the first row straight away.
    /// </summary>
    private void ParseArray()
    {
      FormulaNode row = FormulaNodeFactory.CreateNamedNode(42, "");
      session = FormulaNodeFactory.AttachNode((FormulaNode) null, row);
      FormulaNode item = null;
      LabeledValue token = null;
      bool finished = false;
      while (!finished)
      {
        int type = Lookup(1);
        switch (type)
        {
          case 4:
          case 5:
          case 20:
          case 21:
          case 24:
            // Plain elements keep their own token type as the node kind, so a type 20 element
            // becomes a kind 20 node.
            token = Fetch(1);
            item = FormulaNodeFactory.CreateNamedNode(type, token.GetLabel());
            row = FormulaNodeFactory.JoinAsChild(row, item);
            ExpectEqual(type);
            break;
          // A sign before an element is allowed only if the element is type 20 or 24. It becomes a
          // kind 35 or kind 36 node chained to the value node.
          case 14:
          case 15:
            token = Fetch(1);
            int kind = 36;
            if (type == 14)
              kind = 35;
            item = FormulaNodeFactory.CreateNamedNode(kind, token.GetLabel());
            ExpectEqual(type);
            int valueType = Lookup(1);
            if (valueType != 20 && valueType != 24)
              throw CreateError(11);
            token = Fetch(1);
            FormulaNode value = FormulaNodeFactory.CreateNamedNode(valueType, token.GetLabel());
            item = FormulaNodeFactory.CreateChain(new FormulaNode[] { item, value });
            row = FormulaNodeFactory.JoinAsChild(row, item);
            ExpectEqual(valueType);
            break;
          default:
            throw CreateError(11);
        }
        // After each element, 29 continues the current row, 41 opens a new row, and 40 ends the
        // loop.
        int separator = Lookup(1);
        switch (separator)
        {
          case 29:
            ExpectEqual(separator);
            break;
          // The 40 is left unread here because ParsePrimary expects it after this method returns.
          case 40:
            finished = true;
            break;
          case 41:
            ExpectEqual(separator);
            row = FormulaNodeFactory.CreateNamedNode(42, "");
            // The new row is joined as a sibling to session, not to the previous row variable, so
            // every row stays a sibling under the same start.
            session = FormulaNodeFactory.JoinAsSibling(session, row);
            break;
          default:
            throw CreateError(11);
        }
      }
      // One more kind 42 node is created and chained in front of all the rows, giving a single
      // root for the caller to take from session.
      row = FormulaNodeFactory.CreateNamedNode(42, "");
      session = FormulaNodeFactory.CreateChain(new FormulaNode[] { row, session });
    }
}
