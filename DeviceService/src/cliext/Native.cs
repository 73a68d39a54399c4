namespace cliext {
    /// <summary>
    /// iterator form of <c>input_iterator_tag</c>.
    /// </summary>
    internal class input_iterator_tag {
        /// <summary>
        /// The constructors take no state, so a tag carries meaning only through its type, and the
        /// copy constructor yields an equivalent tag.
        /// </summary>
        public input_iterator_tag() {}
        public input_iterator_tag(input_iterator_tag tag) {}
    };

    /// <summary>
    /// iterator form of <c>output_iterator_tag</c>.
    /// </summary>
    internal class output_iterator_tag {
        public output_iterator_tag() {}
        public output_iterator_tag(output_iterator_tag tag) {}
    };

    /// <summary>
    /// iterator form of <c>int</c> value.
    /// </summary>
    internal class _Int_iterator_tag {
        /// <summary>
        /// This tag marks an integer argument, so overloads can tell a count or value apart from an
        /// iterator pair.
        /// </summary>
        public _Int_iterator_tag() {}
        public _Int_iterator_tag(_Int_iterator_tag tag) {}
    };

    /// <summary>
    /// binary delegate form of <c>void (TArg1, TArg2)</c>.
    /// </summary>
    internal delegate void binary_delegate_noreturn<TArg1, TArg2>(TArg1 arg1, TArg2 arg2);

    /// <summary>
    /// binary delegate form of <c>TResult (TArg1, TArg2)</c>.
    /// </summary>
    internal delegate TResult binary_delegate<TArg1, TArg2, TResult>(TArg1 arg1, TArg2 arg2);

    /// <summary>
    /// The unary delegates mirror the binary forms above, one taking a single argument with no
    /// result and one returning TResult.
    /// </summary>
    internal delegate void unary_delegate_noreturn <TArg>(TArg arg);
    internal delegate TResult unary_delegate<TArg, TResult>(TArg arg);
}
