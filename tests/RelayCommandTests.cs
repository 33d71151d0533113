/*
 * Checks that RelayCommand.CanExecute returns whatever its predicate returns, for both true and
 * false.
 */
using Xunit;

namespace RentaVia.Tests
{
    public class RelayCommandTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CanExecuteAnswersWithThePredicate(bool answer)
        {
            var command = new RelayCommand(arg => { }, () => answer);

            Assert.Equal(answer, command.CanExecute(null));
        }
    }
}
