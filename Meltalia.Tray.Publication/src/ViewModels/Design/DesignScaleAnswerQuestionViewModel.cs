using System;
using System.Linq;
using Microsoft.Practices.Composite.Presentation.Commands;
using Meltalia.Tray.Data.Dto.Publications;
using Meltalia.Tray.Domain.Branding;
using Meltalia.Tray.Domain.Publications;
using Meltalia.Tray.Domain.Services;
using AnswerType = Meltalia.Tray.Domain.Publications.AnswerType;
#if DEBUG
using System.Windows;
#endif

namespace Meltalia.Tray.Publication.ViewModels.Design
{
#if DEBUG
    /// <summary>
    ///   Provides a design-time ScaleAnswer view model.
    /// </summary>
    internal class DesignScaleAnswerQuestionViewModel : QuestionViewModel
    {
        #region Constructors

        public DesignScaleAnswerQuestionViewModel()
            : base(TrayDesign.DesignA, new TranslatableResourcesProvider().GetDefaultTranslatableResources())
        {
            Answers = new AnswersViewModel(new[]
            {
                new Answer("With a notification, like today", "1", "notification", "", null),
                new Answer("By email", "2", "email", "", null),
                new Answer("I don't want to receive any other question", "3", "none", "", null),
                new Answer("I don't want to receive any other question", "4", "none", "", null),
                new Answer("I don't want to receive any other question", "5", "none", "", null),
                new Answer("I don't want to receive any other question", "6", "none", "", null),
                new Answer("I don't want to receive any other question", "7", "none", "", null),
                new Answer("I don't want to receive any other question", "8", "none", "", null),
                new Answer("I don't want to receive any other question", "9", "none", "", null),
                new Answer("I don't want to receive any other question", "10", "none", "", null),
                new Answer("I don't want to receive any other question", "11", "none", "", null),
                new Answer("I don't want to receive any other question", "12", "none", "", null),
            }, AnswerType.Scale,
                new DelegateCommand<UserAnswerViewModel>(userAnswer => MessageBox.Show(userAnswer.Answers.Select(a => a.Id).Aggregate((s1, s2) => s1 + "/" + s2))),
                new TranslatableResourcesProvider().GetDefaultTranslatableResources(), Meltalia.Tray.Domain.Branding.Branding.Default, "Comment here...");

            EmitterName = "Alex Martin";
            EmitterTitle = "IT Manager";
            QuestionText = "In the future, how would you like to receive similar questions?";
            FooterText = "Thanks for your help!";
            HeaderText = "One more thing...";
            EmitterIcon = Convert.FromBase64String(Base64Icon);
        }

        #endregion

        #region Constants

        private const string Base64Icon =
            @"/9j/4AAQSkZJRgABAQEAYABgAAD/2wBDAAYEBQYFBAYGBQYHBwYIChAKCgkJChQODwwQFxQYGBcUFhYaHSUfGhsjHBYWICwgIyYnKSopGR8tMC0oMCUoKSj/2wBDAQcHBwoIChMKChMoGhYaKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCgoKCj/wAARCACAAIADASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwD6Y1frD+P9Koha0NUGfK/H+lU1HFYT+IpbDQKeFp4Wgg44xSBjMVUvr2KzjdpWUbRnBOK4/wCInjuPwopid0M7oSnH3Tjjrwe1fJPizxZqetalNLc3t1KWYuDJITj29B6cU0rhGNz6u8TfFTQdFgd1lNyRGXAiOMnsOecH1wa830n48m61LdcWSQ2ucNvkYMe38KnAHpXzdJfTq5AJ9CT1qN7mUtg5wO3qatQ7lcqPry1+O+gz3kcH2a4iRztM0vCD8Rmu3sPHvhm/Krbatbu7dFAOT+lfC9rqLAKsikL6Cuj0TWJtPlE+m3LxSLwOjY+oPGPalawOmnsfdMMkc8ayROHRuQQetOxXi3wp+JkmrI1nq0ltBdqAVbYUWbsfYGvaIXEkSsO4qkYNWdgIzTSKlIppFUkIixWvo3Fq/wDvn+QrMYVq6R/x7N/vn+Qp2HHcNSGTF+P9KqgVb1AZ8v8AH+lQLzWM9zRMAuDWN401mDw74Y1DVrlgqWsRcD+83RV/EkCt0CvHP2oNXgs/h+2nu3768lXYB6KQTmp8gWrPmHxRr934k1aa/v53kmmcsQOn0A9Ks23hm/vIUdbc5cfKuOTVn4a6JFqeoNcTAtFARjI4LV7hpttGhUBeBwOK48VivZS5Ynr4XCKrHmkeJw/DXW5iD9kH4uK0E+GOseYm+GM8cjcK9/toPk44yKux24EYx2rk+v1WdTwVNHzzqnwvu/KWSKIJJg5XNc1ceEtU0uNi0L4HcCvqe4twx+Ycjis27soZI2DoDXRRxU3ozKphIWuj5gtLye2YiNzFODlGGVKn1B7H3r6W+AnjS/13TLix1UmeW0IHn9yDnG71PB5HpXmPxJ8Gxrp8t7p67JUO/gVY/ZkvJLXxtJZSnC3Voy47EqQw/ka9SD5lc8evDldj6l+lGKfgDpSYrRHLcZitPS/+Pdv98/yFZ2K0tM/1Df739BQwjuF//wAs/wAf6VEg4qe96x/jUSCsZbmo9RXz1+15pty+gafqESBrZJRFI390/MR+eT/3yK+hwK8m/aih834TXZ+b93cwvx0645/OlHca3PCPhRGI9EyOC8mc16latt5FeZ/DX93oFucYyeD616LZM0mcDntmvExa/eM+lwf8NG/ZXHHXj1rThn3delZlrDhQOOmauxJ8n161hFHTIfLNzxUBIZuakaPcPl49zS+Rgda66G5hV2MrW7IXOn3CEZDIRXi/wpea3+KGlCHqt0Ym9uoP6GvfYWD5jcV5R8OdGf8A4X1LDGjGK3kkuXI6KNpwfzZfzr3qMU4cx87im1LlPp7FHWnYoxTSOIZitHTv9Q3+9/QVRxV/T+IT/vf4U3sOG4XnVPxqOOpLzqn41EhxXPLc2JwOa8w/aEvMeCW0jyVkGqFogxUnaVAZcYPXOK9OBrj/AIqaUmp+FpJCAZbRxMn8j/P9KyqNqLaNsOoyqJS2Plrw/qH9l+D7GQW7yyFSFRRnnJ5PtxSr4x8QAH7PBEGIz87ogUf8CIrTk0RoLVYllcxNuIhbaVXJJ44yBz0zXPXGgXJ8wLeLATyuwbT+JPJrkfspO7PViqsVyx6Gto/xG8RQXATUIopo88iMoxH/AHyTXqOneJku7ZWAIJGSK8dsfDcwb95cpLMzk5UEgD0Gck/jmt74faP/AGheah9sluRHHJsjCyMgOB6Ais6sKVrx0sb0HVulPW5s+LvGeqWzmLSowQOd7sAB+fWuTh8W+Lr3ltStYwvB2o5J/JcVe1bw/Kda1C1R7nyo2WRQxZwVIHPJ7nd+RrP/AOEWikv1mlnkCB9wQpnHTjdnOOK6oQp07ROSo6tS8jpfD/izWFuEFzdW90u7BUK2fzx1rS8NXtxB8VNRvrNWYSSWsJ2ORhZPvbgOv3Rwe5FHhnw9bIznz5bqMrtPnKCcehPU/jmu38JaPHD40jeIbYGjErIqgKGUYH6gV2Rn7lonE4+/efRNnq4pcU0U/rXRY8xsbV6w/wBSf96qRHFXbD/Un/epS2Kpv3ht+cGP8f6VCjVJqRx5f4/0qqGrnktTVstK4xUd3Cl3azW8wzHKhRh7EYpgenF6XKCZ876zYTWOrTWVzG0bwtt+YffHYj2NSxaVa3CDzIB77WI/rXf/ABotz/wjsN/BGpnt5lDPjnYQeM+mcV5NZ+IDFDumIQd815WIouEvdPosFiI1I3lua11bx2ELC1hWMtwWJyR+NO8NYjvAIjuzwx9Se9Yk97NextMylYxhgDwWH0pdM8WWEOpnDFeBw6lelc6hJ7Hoc8Ud3eQKW8xvkcDAb6VnLYW00nmbIWY9wBzUb+KNOkjCZMsjAlFU+tc8Z7nTWSWENNBgb9vJFejVg+WLOGnOPNJHomm2sUUJztCgdBxXQ+DbGRbi4vpl2h/kj3KQSB357V51p+pTX32ZIckTHr7f5xXtUI8tFUdFAFd+GhaCPEx9a82kWl6U4Go1NPFdKR5jYueavWP+qP8AvVQNXrD/AFJ/3qU17pdJ+8QasceV+P8ASqQNW9ZOPJ/H+lZ4bFc7Ru9yfdQXqHNIX4pklPxFYJrGi3lhKcCeMqG/ut1U/gcGvmO+guEnuLMKkV6jlMP/AAOvBr6jZ8mvnr4r6zoV94uI0O4Wa+gXF68XKBgcLz3YYIOPbvmubE0uaPMuh24Ks4S5ejORuIdZgUCf97xk7Ov5GseG0kkmUTzvFGWyS8TZx6dK9Gs8apYISf3qjGR1BrPkh1C2c+XHuBOCynr9RXn0qlnZ7nv+zg1dnP2ukq0rLay3EwY5XahAB+pxW+vh3VCyNLeGJB1jU5I9q1NCgu3m3yIEHcnkit+9lEFucHDEYHfFdqftEorc4qyjTvJbGn4GsI5NWgWNR5VsvmN+fH64/KvVIzivmrx3rGt+HfCf9p+Hrua1u4blGkaMA7kwQQwIIIzjrXo3wO+Jsfj3SHhvvLh1y0UefGvAlXtIo/Qjsceor06aUVY+exHNKXMz1VTUqmoFbgVIGrVI5rkmRV6wOYW/3qzc8Vo6b/qG/wB7+gqKi901o/EVdcOPI/4F/SssGqvxI8VaL4WtbW417UIbNJN/lh8lpMbc7VGScZHQdxXh/ij9onSrWFk8N6dcXk54Et1+6jHvgEs30+WsErm7Wp70WxXmvxI+MGgeDVe2RxqWrY4tbdxhD/00fkL9OT7V8w+NPib4n8VFk1LUXW1Jz9ltx5cQ+oHLf8CJriCSzZJ+tNRHY9a8RfG/xZr9rexJPBpto0ZTy7WPDNuOMFzlumemOlcp8Oj5msXEbchof6iuVhf/AEW4XuWVvwGR/Wuh+Hs4h8Qx5P31KissR/DlY6MPZVYnpsWqy6DIuRmFm6+n1rrtP8S2lym+QxjOMEDisC4tkurcqQCCO4zmuRudIeC4IhkmjXP3Ubj9a8iMY1N9Ge3Kc6Xw7Ho+peJo4IibZlXGdx/Dim6LNPfqZptwiZsoD6Vymi6TA0ivI0kpzyJDkD8K72zKxIMDHHFehSUaMdDz68p1pe8V/FZT+xXgYAhyMivEtS+2+CfElpq2hzyWzkkq0Zxg9x9CO1ev65J5xI6j0rzv4mQr/YKsw+ZZF2/yqI137ZWCVBOjK52+i/HzW9GuLYa/bQ6tp1wgkSaNRFMBnBHHykggjoM8HvXufgj4ieG/GUY/sbUENyBlrWb5Jl/4Cev1GRXxJbH7X4dnjYZe0dLhT6K3yP8Ar5f61keY8EweFmRlOQVOCK9e55EqSeqP0hzWlpn+ob/e/oK+CfCvxb8W+Hti2+qzTwKf9TcnzUI9MN0/Aivrr4D+N7jx74MuNTvLaG3nhvXtWERO1sJG2cHOPv8ATJ6VNR3iTTg4y1PJv22m2/8ACGf9vv8A7Qr5aZjX1H+27/zJf/b7/wC0K+WsGso7G4hoFBHSimAzJUtjv1qzp9ybS9hnU8xsG4qBqjqWk1ZjTad0e+6JqC3dvE6tuV1DCtG6tlkIZR81eTeAdbe3uFtZzmBnCqc/dY9B9DXtdtAZLdWI4x6V49Sk6U7Hu0aqrQuZ1tG0Z5rRMxCgDv1p32ByRjP5VYSz2t84JI6DFRKtZFqj1M8QmZ8sOK88+L86w2dpaggs8hbHsP8A9Yr1a4QRQsWIVQMkngAV88eOtXTWPEEskDE20Y2RZ7j1/GtMHF1KvN2M8Y1TotdWN0Rv9G1FSflayYH8HVh+oFYuSetXbGfybe4B6PGyfnj/AAqkeK99ngp6WCvsr9jU5+GGp/8AYYl/9EQV8Zg19mfsaf8AJMNU/wCwxL/6IgrKew0f/9k=";
        #endregion
    }
#endif
}
