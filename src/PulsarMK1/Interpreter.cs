/*
 * Executes parsed statements against one shared, case-sensitive variable table. RunBlock walks a
 * statement list and evaluates each expression text with a fresh ExpressionParser over that table.
 * dur and devam are reported upward as a Signal so the nearest enclosing loop can act on them.
 * Blocks introduce no scope, so a variable set inside a loop or branch stays visible afterwards.
 */
using System;
using System.Collections.Generic;

namespace PulsarMK1
{
    internal sealed class Interpreter
    {
        /// <summary>
        /// Caps both loop kinds. A tekrar count above it is rejected up front, while iken fails
        /// once its condition is true for the 100001st time.
        /// </summary>
        private const int MaxLoopSteps = 100000;
        private readonly Dictionary<String, Object> variables = new Dictionary<String, Object>(StringComparer.Ordinal);

        /// <summary>
        /// Expressions are kept as text, so each loop pass tokenizes and parses them again.
        /// </summary>
        private Object Evaluate(String expression, int line)
        {
            return new ExpressionParser(expression, variables, line).Parse();
        }

        public void Run(List<Statement> statements)
        {
            Signal signal = RunBlock(statements, false);
            if (signal != Signal.None)
            {
                throw new PulsarException("'dur' ve 'devam' yalnızca bir döngü içinde kullanılabilir.", 0);
            }
        }

        /// <summary>
        /// Returns Break or Continue as soon as dur or devam runs, skipping the rest of the list.
        /// inLoop is passed down through eger bodies, so those statements stay legal inside an if
        /// that sits within a loop.
        /// </summary>
        private Signal RunBlock(List<Statement> statements, bool inLoop)
        {
            for (int i = 0; i < statements.Count; i++)
            {
                Statement statement = statements[i];
                AssignStatement assign = statement as AssignStatement;
                PrintStatement print = statement as PrintStatement;
                IfStatement ifStatement = statement as IfStatement;
                RepeatStatement repeat = statement as RepeatStatement;
                WhileStatement whileStatement = statement as WhileStatement;

                if (assign != null)
                {
                    variables[assign.Name] = Evaluate(assign.Expression, assign.Line);
                    continue;
                }
                if (print != null)
                {
                    Console.WriteLine(ExpressionParser.FormatValue(Evaluate(print.Expression, print.Line)));
                    continue;
                }
                if (ifStatement != null)
                {
                    // Conditions are tested in order and testing stops at the first truthy one, so
                    // later conditions are not evaluated. If none matches, the degilse list runs,
                    // and that list may be empty.
                    List<Statement> selected = ifStatement.Otherwise;
                    for (int branchIndex = 0; branchIndex < ifStatement.Branches.Count; branchIndex++)
                    {
                        IfBranch branch = ifStatement.Branches[branchIndex];
                        if (ExpressionParser.IsTruthy(Evaluate(branch.Condition, branch.Line)))
                        {
                            selected = branch.Body;
                            break;
                        }
                    }
                    Signal signal = RunBlock(selected, inLoop);
                    // The signal passes on through the if so the enclosing loop sees it.
                    if (signal != Signal.None) return signal;
                    continue;
                }
                if (repeat != null)
                {
                    // The count is evaluated once and floored: 2.9 runs twice, while -0.5 floors
                    // to -1 and is rejected.
                    int count = (int)Math.Floor(ExpressionParser.RequireNumber(Evaluate(repeat.Expression, repeat.Line), repeat.Line));
                    if (count < 0 || count > MaxLoopSteps)
                    {
                        throw new PulsarException("tekrar sayısı 0 ile " + MaxLoopSteps + " arasında olmalı.", repeat.Line);
                    }
                    for (int repetition = 0; repetition < count; repetition++)
                    {
                        Signal signal = RunBlock(repeat.Body, true);
                        // Break ends only this loop. Continue needs no handling here because
                        // RunBlock already cut that pass short.
                        if (signal == Signal.Break) break;
                    }
                    continue;
                }
                if (whileStatement != null)
                {
                    int steps = 0;
                    while (ExpressionParser.IsTruthy(Evaluate(whileStatement.Condition, whileStatement.Line)))
                    {
                        steps++;
                        if (steps > MaxLoopSteps)
                        {
                            throw new PulsarException("iken döngüsü " + MaxLoopSteps + " adımı geçti. Sonsuz döngü olabilir.", whileStatement.Line);
                        }
                        Signal signal = RunBlock(whileStatement.Body, true);
                        if (signal == Signal.Break) break;
                    }
                    continue;
                }
                if (statement is BreakStatement)
                {
                    if (!inLoop) throw new PulsarException("'dur' yalnızca bir döngü içinde kullanılabilir.", statement.Line);
                    return Signal.Break;
                }
                if (statement is ContinueStatement)
                {
                    if (!inLoop) throw new PulsarException("'devam' yalnızca bir döngü içinde kullanılabilir.", statement.Line);
                    return Signal.Continue;
                }
            }
            return Signal.None;
        }
    }
}
