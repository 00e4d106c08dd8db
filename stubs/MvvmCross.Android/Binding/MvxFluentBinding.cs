// Stands in for MvvmCross 7.1's Android platform: the fluent binding API (CreateBindingSet, Bind,
// For, To, WithConversion, WithFallback, Apply).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// Collects the bindings of one view against a TSource view model; Apply makes them live.
    /// </summary>
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource>
        where TOwningTarget : class
    {
        private readonly IMvxBindingContext _context;
        private readonly List<Action> _pending = new List<Action>();

        public MvxFluentBindingDescriptionSet(IMvxBindingContext context)
        {
            _context = context;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget)
            where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(childTarget);
            _pending.Add(() => _context.RegisterBinding(description.CreateBinding(_context)));
            return description;
        }

        public void Apply()
        {
            foreach (var apply in _pending)
            {
                apply();
            }
            _pending.Clear();
        }
    }

    /// <summary>
    /// One binding: a target property (For; by default Click for a button, else Text) fed from a
    /// source path (To), optionally through a converter and with a fallback for an unresolved path.
    /// </summary>
    public class MvxFluentBindingDescription<TTarget, TSource>
        where TTarget : class
    {
        private readonly TTarget _target;
        private string _targetName;
        private string[] _sourcePath = Array.Empty<string>();
        private IMvxValueConverter _converter;
        private object _fallback;

        internal MvxFluentBindingDescription(TTarget target)
        {
            _target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            var path = MemberPath(targetProperty.Body);
            _targetName = path[path.Count - 1];
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            _sourcePath = MemberPath(sourceProperty.Body).ToArray();
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TValueConverter>()
            where TValueConverter : IMvxValueConverter
        {
            _converter = Activator.CreateInstance<TValueConverter>();
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithFallback(object fallback)
        {
            _fallback = fallback;
            return this;
        }

        internal IDisposable CreateBinding(IMvxBindingContext context) =>
            new MvxPropertyBinding(context, _target, _targetName, _sourcePath, _converter, _fallback);

        /// <summary>
        /// The member names of x => x.A.B.C, outermost first (boxing conversions are skipped).
        /// </summary>
        private static List<string> MemberPath(Expression body)
        {
            var names = new List<string>();
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }
            while (body is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            if (body is not ParameterExpression)
            {
                throw new ArgumentException($"MvxFluentBinding: {body} is not a property path");
            }
            return names;
        }
    }
}
